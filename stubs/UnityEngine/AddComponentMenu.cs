// Stand-in for UnityEngine.AddComponentMenu (Unity 4.x engine): the editor's menu path of a component.
using System;

namespace UnityEngine
{
	public sealed class AddComponentMenu : Attribute
	{
		public string componentMenu;

		public AddComponentMenu(string menuName) { componentMenu = menuName; }
	}
}

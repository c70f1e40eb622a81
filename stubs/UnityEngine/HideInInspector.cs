// Stand-in for UnityEngine.HideInInspector (Unity 4.x engine): the editor hides a field; no effect here.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}
}

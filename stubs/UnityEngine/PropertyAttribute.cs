// Stand-in for UnityEngine.PropertyAttribute (Unity 4.x engine): base of the inspector attributes.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class PropertyAttribute : Attribute
	{
	}
}

// Stand-in for UnityEngine.SerializeField (Unity 4.x engine): the editor keeps a private field; no effect here.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}
}

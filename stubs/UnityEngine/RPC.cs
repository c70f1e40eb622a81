// Stand-in for UnityEngine.RPC (Unity 4.x engine): marks a method that the network may call by name.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
	public sealed class RPC : Attribute
	{
	}
}

// Stand-in for UnityEngine.ExecuteInEditMode (Unity 4.x engine): the editor also runs the behaviour; no effect here.
using System;

namespace UnityEngine
{
	public sealed class ExecuteInEditMode : Attribute
	{
	}
}

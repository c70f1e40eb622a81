// Stand-in for UnityEngine.MissingReferenceException (Unity 4.x engine): thrown when a destroyed object is read.
using System;

namespace UnityEngine
{
	public class MissingReferenceException : SystemException
	{
		public MissingReferenceException(string message) : base(message) { }
	}
}

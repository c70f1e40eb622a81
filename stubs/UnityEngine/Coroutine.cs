// Stand-in for UnityEngine.Coroutine (Unity 4.x engine): a running coroutine; nested IEnumerators run on its stack.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal string methodName;
		internal bool done;
		internal object waitingFor;
		internal float resumeAt;
		internal int lastFrame;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			root = routine;
			this.methodName = methodName;
			stack.Push(routine);
		}

		internal bool ReadyIn(Engine.Phase phase)
		{
			if (done) return false;
			object w = waitingFor;
			if (w is WaitForEndOfFrame) return phase == Engine.Phase.EndOfFrame;
			if (w is WaitForFixedUpdate) return phase == Engine.Phase.Fixed;
			if (phase != Engine.Phase.Update) return false;
			if (w is WaitForSeconds) return Time.time >= resumeAt;
			if (w is Coroutine c) return c.done;
			if (w is WWW www) return www.isDone;
			return true;
		}

		internal void Advance()
		{
			while (stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					done = true;
					return;
				}
				if (!more)
				{
					stack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested)
				{
					stack.Push(nested);
					continue;
				}
				waitingFor = y;
				if (y is WaitForSeconds s) resumeAt = Time.time + s.seconds;
				return;
			}
			done = true;
		}
	}
}

// Stand-in for the engine's coroutines and yield instructions (WaitForSeconds, AsyncOperation...).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool done;
	}

	public sealed class Coroutine : YieldInstruction
	{
		MonoBehaviour owner;
		Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal string methodName;
		internal bool done;
		object waitingOn;
		Coroutine waiter;
		int yieldFrame;
		double resumeTime;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.methodName = methodName;
			stack.Push(routine);
		}

		internal void Stop()
		{
			done = true;
			stack.Clear();
			owner.coroutines.Remove(this);
		}

		// Runs the routine until its next wait (or its end); a yielded IEnumerator runs nested at once.
		internal void Step()
		{
			while (!done)
			{
				if (stack.Count == 0)
				{
					Stop();
					if (waiter != null && !waiter.done && waiter.waitingOn == this)
					{
						waiter.Step();
					}
					return;
				}
				IEnumerator e = stack.Peek();
				bool moved;
				try
				{
					moved = e.MoveNext();
				}
				catch (System.Exception ex)
				{
					Debug.LogException(ex);
					Stop();
					return;
				}
				if (done)
				{
					return;
				}
				if (!moved)
				{
					stack.Pop();
					continue;
				}
				object current = e.Current;
				if (current is IEnumerator && !(current is WWW))
				{
					stack.Push((IEnumerator)current);
					continue;
				}
				waitingOn = current;
				yieldFrame = Time.frameCount;
				if (current is Coroutine)
				{
					((Coroutine)current).waiter = this;
				}
				if (current is WaitForSeconds)
				{
					resumeTime = Time.timeValue + ((WaitForSeconds)current).seconds;
				}
				return;
			}
		}

		internal bool Ready()
		{
			if (waitingOn is Coroutine)
			{
				return ((Coroutine)waitingOn).done;
			}
			if (waitingOn is AsyncOperation)
			{
				return ((AsyncOperation)waitingOn).done;
			}
			if (waitingOn is WWW)
			{
				return ((WWW)waitingOn).isDone;
			}
			if (yieldFrame >= Time.frameCount)
			{
				return false;
			}
			if (waitingOn is WaitForSeconds)
			{
				return Time.timeValue + 1e-6 >= resumeTime;
			}
			return true;
		}
	}
}

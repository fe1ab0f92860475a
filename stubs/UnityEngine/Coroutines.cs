// Stand-in for UnityEngine's coroutine types: YieldInstruction, WaitForSeconds, WaitForEndOfFrame, CustomYieldInstruction, Coroutine (engine stand-in).
using System;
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

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	/// <summary>
	/// Unlike Unity's, this does not implement IEnumerator, so Coroutine.Ready polls keepWaiting
	/// instead of stepping it.
	/// </summary>
	public abstract class CustomYieldInstruction
	{
		public abstract bool keepWaiting { get; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal bool done;
		List<IEnumerator> stack = new List<IEnumerator>();
		object wait;
		int waitFrame;
		double waitUntil;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Add(routine);
		}

		// Runs until the next yield; nested enumerators run in place.
		internal void Advance()
		{
			while (!done)
			{
				IEnumerator top = stack[stack.Count - 1];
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
					stack.RemoveAt(stack.Count - 1);
					done = stack.Count == 0;
					if (done)
						foreach (Coroutine c in EngineHost.coroutines.ToArray())
							if (c.wait == this && !c.done)
								c.Advance();
					continue;
				}
				wait = top.Current;
				if (wait is IEnumerator)
				{
					stack.Add((IEnumerator)wait);
					continue;
				}
				waitFrame = EngineHost.frameCount;
				if (wait is WaitForSeconds)
					waitUntil = EngineHost.time + ((WaitForSeconds)wait).seconds - 1e-5;
				return;
			}
		}

		// True when the coroutine may go on in this phase of the frame.
		internal bool Ready(bool endOfFrame)
		{
			if (wait is WaitForEndOfFrame)
				return endOfFrame;
			if (endOfFrame || waitFrame == EngineHost.frameCount)
				return false;
			if (wait is WaitForSeconds)
				return EngineHost.time >= waitUntil;
			if (wait is CustomYieldInstruction)
				return !((CustomYieldInstruction)wait).keepWaiting;
			if (wait is Coroutine)
				return ((Coroutine)wait).done;
			return true;
		}
	}
}

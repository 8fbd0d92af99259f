// Stand-in for UnityEngine.Coroutine (Unity engine): a running routine, yieldable to wait for its end.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal int startFrame;
		internal bool done;
		internal float waitTime = -1f;
		internal Coroutine waitFor;
		internal WWW waitWww;
		internal bool endOfFrame;
		internal List<Coroutine> waiters = new List<Coroutine>();

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.routine = routine;
			this.methodName = methodName;
			startFrame = Time.frameCount;
		}
	}
}

// Stand-in for UnityEngine.MonoBehaviour (Unity engine): coroutines, Invoke timers and print; the frame loop drives it.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_awakened;
		internal bool m_started;
		internal bool m_startQueued;

		internal override void OnCloned()
		{
			m_awakened = false;
			m_started = false;
			m_startQueued = false;
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return PlayerLoop.StartCoroutine(this, routine);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator e = PlayerLoop.CallMethod(this, methodName, value) as IEnumerator;
			return e != null ? PlayerLoop.StartCoroutine(this, e, methodName) : null;
		}

		public void StopCoroutine(IEnumerator routine)
		{
			PlayerLoop.StopCoroutines(this, routine, null, null);
		}

		public void StopCoroutine(Coroutine routine)
		{
			PlayerLoop.StopCoroutines(this, null, routine, null);
		}

		public void StopCoroutine(string methodName)
		{
			PlayerLoop.StopCoroutines(this, null, null, methodName);
		}

		public void StopAllCoroutines()
		{
			PlayerLoop.StopCoroutines(this, null, null, null);
		}

		public void Invoke(string methodName, float time)
		{
			PlayerLoop.AddInvoke(this, methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			PlayerLoop.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke()
		{
			PlayerLoop.CancelInvoke(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			PlayerLoop.CancelInvoke(this, methodName);
		}

		public bool IsInvoking()
		{
			return PlayerLoop.IsInvoking(this, null);
		}

		public bool IsInvoking(string methodName)
		{
			return PlayerLoop.IsInvoking(this, methodName);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}

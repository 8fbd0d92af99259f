using System;
using System.Collections;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
	// Runs an action after a chain of yield instructions, on a hidden object that outlives level loads.
	public class DelayedCall : MonoBehaviour
	{
		private static DelayedCall _instance;

		private static DelayedCall Instance
		{
			get
			{
				if (_instance == null)
				{
					GameObject go = new GameObject("DelayedCall");
					DontDestroyOnLoad(go);
					_instance = go.AddComponent<DelayedCall>();
				}
				return _instance;
			}
		}

		public static void Execute(YieldInstruction[] waits, Action action)
		{
			Instance.StartCoroutine(Run(waits, action));
		}

		public static void ExecuteOnNextFrame(Action action)
		{
			Instance.StartCoroutine(Run(null, action));
		}

		private static IEnumerator Run(YieldInstruction[] waits, Action action)
		{
			if (waits == null)
			{
				yield return null;
			}
			else
			{
				foreach (YieldInstruction wait in waits)
				{
					yield return wait;
				}
			}
			action();
		}
	}
}

using System;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
	// Base of the visual effect components: tells its listeners when the effect is over.
	public class VisualEffect : MonoBehaviour
	{
		public event Action OnFinish;

		protected virtual void Awake()
		{
		}

		protected void Finish()
		{
			if (OnFinish != null)
			{
				OnFinish();
			}
		}
	}
}

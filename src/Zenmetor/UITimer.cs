using UnityEngine;

namespace Zenmetor
{
	// Shows a count-down of seconds; the subclasses say where.
	public class UITimer : MonoBehaviour
	{
		public virtual void UpdateTimer(int seconds)
		{
		}
	}
}

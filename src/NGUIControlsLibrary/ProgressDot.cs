using UnityEngine;

namespace NGUIControlsLibrary
{
	// One dot of a ProgressDotsControl.
	public class ProgressDot : MonoBehaviour
	{
		public virtual void SetMarked(bool marked)
		{
		}
	}

	// A dot shown by one of two objects, marked or unmarked.
	public class ProgressDot<T> : ProgressDot where T : Component
	{
		public T Marked;
		public T Unmarked;

		public override void SetMarked(bool marked)
		{
			if (Marked != null)
			{
				Marked.gameObject.SetActive(marked);
			}
			if (Unmarked != null)
			{
				Unmarked.gameObject.SetActive(!marked);
			}
		}
	}
}

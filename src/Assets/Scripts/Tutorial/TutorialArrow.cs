using UnityEngine;

namespace Zenmetor.ContractKiller3
{
	// The tutorial HUD's arrow: stays at a corner (pivot) or the centre of the widget it points at until hidden.
	public class TutorialArrow : MonoBehaviour, ITutorialEntity
	{
		private UIWidget _target;
		private UIWidget.Pivot _pivot;

		public UIWidget Target { get { return _target; } }
		public UIWidget.Pivot Pivot { get { return _pivot; } }
		public bool Visible { get { return _target != null; } }

		public void PointAt(TutorialElement element, UIWidget.Pivot pivot)
		{
			PointAt(element != null ? element.GetSpriteRect() : null, pivot);
		}

		public void PointAt(UIWidget widget, UIWidget.Pivot pivot)
		{
			if (widget == null)
			{
				Hide();
				return;
			}
			_target = widget;
			_pivot = pivot;
			gameObject.SetActive(true);
			Place();
		}

		public void PointAtCenter(UIWidget widget)
		{
			PointAt(widget, UIWidget.Pivot.Center);
		}

		public void Hide()
		{
			_target = null;
			gameObject.SetActive(false);
		}

		public void Activate()
		{
		}

		public void Deactivate()
		{
			Hide();
		}

		void LateUpdate()
		{
			if (_target != null)
				Place();
		}

		// The tip sits on the pivot point; the arrow lies outwards, along the line from the widget's centre.
		private void Place()
		{
			int p = (int)_pivot;
			Vector3 local = new Vector3((p % 3 - 1) * 0.5f * _target.width, (1 - p / 3) * 0.5f * _target.height, 0f);
			transform.position = _target.transform.TransformPoint(local);
			float angle = local.x == 0f && local.y == 0f ? 0f : Mathf.Atan2(local.y, local.x) * Mathf.Rad2Deg;
			transform.rotation = Quaternion.Euler(0f, 0f, angle);
		}
	}
}

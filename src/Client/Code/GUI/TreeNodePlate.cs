using UnityEngine;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.UIAnimation;
using Zenmetor.UIAnimation.Interpolators;

namespace Zenmetor.ContractKiller3
{
	// One node of a TreeNodesScreen: keeps its ref, state and selection and hands taps to the screen.
	public class TreeNodePlate : MonoBehaviour
	{
		public GameObject Selection;

		protected TreeNodesScreen _parent;

		public TreeNodeRef Ref { get; private set; }

		public TreeNodePlateState State { get; protected set; }

		public bool Selected { get; protected set; }

		public virtual void Init(TreeNodesScreen parent, TreeNodeRef nodeRef)
		{
			_parent = parent;
			Ref = nodeRef;
		}

		public virtual void SetState(TreeNodePlateState state)
		{
			State = state;
		}

		public virtual void SetSelection(bool selected)
		{
			Selected = selected;
			if (Selection != null)
			{
				Selection.SetActive(selected);
			}
		}

		public void PlayEarnedAnimation()
		{
			PlayPop(1.25f);
		}

		public void PlayUnlockedAnimation()
		{
			PlayPop(1.1f);
		}

		public void Remove()
		{
			Destroy(gameObject);
		}

		public virtual void OnPlateClicked()
		{
			_parent.OnPlateClicked(this);
		}

		public virtual void OnPlatePress()
		{
			_parent.OnPlatePressed(this, true);
		}

		public virtual void OnPlateRelease()
		{
			_parent.OnPlatePressed(this, false);
		}

		// NGUI's tap messages.
		void OnClick()
		{
			OnPlateClicked();
		}

		void OnPress(bool pressed)
		{
			if (pressed)
			{
				OnPlatePress();
			}
			else
			{
				OnPlateRelease();
			}
		}

		void PlayPop(float scale)
		{
			if (Env.qualitySettings.Quality.currentQuality.uiAnimationsLod > 0)
			{
				NGUITools.AddMissingComponent<UIAnimationScaleAbsolute>(gameObject).
					Setup(scale, 1, 0, 0.3f, EasingType.BounceInOut).ForcePlay();
			}
		}
	}
}

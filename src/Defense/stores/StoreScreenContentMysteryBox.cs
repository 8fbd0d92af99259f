/*
 * Store panel for mystery boxes that lays out the box's possible rewards as plates in a wrapping
 * NGUI scroll view. Activation looks for an alternative box with the same contents to offer a
 * second buy button, then Init resets the labels and buttons, rebuilds the plates and scrolls to
 * the first one. A purchase ends in OnItemGiven, which starts SpinCoroutine. The spin accelerates,
 * waits for Claim, slows down (Stop cuts this short), focuses on the reward, reveals the plates,
 * runs the reward actions and calls Init again. LateUpdate scales and fades each plate by its
 * distance from the screen centre.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Zenmetor.JSON;
using Zenmetor.Localization;
using Zenmetor.SoundManager;
using Zenmetor.Tools;
using UnityEngine;
using Random=System.Random;

namespace Zenmetor.ContractKiller3
{
	public partial class StoreScreenContentMysteryBox : StoreScreenContent
	{
		private const float MAX_SPEED = 3700f;
		private const float ACCELERATION = 10 * 1000f;
		private const float DECELERATION = 3f * 1000f;
		private const float DELAY_AFTER_MAX_SPEED = 0.1f;
		private const float DELAY_AFTER_STOP = 0.1f;
		private const float MAX_SPEED_AFTER_STOP = 3700f;
		private const float FOCUS_DAMPING = 3f;
		private const float FOCUS_MAX_TIME = 1.5f;

		public GameObject DragCollider;
		public GameObject Blocker;
		public UISprite FadeSprite;
		public UIScrollView ScrollView;
		public UIWrapContent Grid;
		public LabelLocalization ItemName;
		public LabelLocalization ItemDescription;
		public GameObject CongratulationLabel;
		public GameObject ClaimButton;
		public GameObject StopButton;

		public StoreBuyButton BuyButtonNormal;
		public StoreBuyButton BuyButtonAlternative;
		public LabelLocalization BuyButtonAlternativeLabel;

		public float AlphaFrom;
		public float ScaleFrom = 0.8f;
		public float ScaleTo = 1.2f;
		public float AlphaTo = 1f;
		public float WidthFactor = 1f;
		public float LabelAlphaFactor = 5f;
		public UIAnimation.Interpolators.EasingType ScaleEasing = UIAnimation.Interpolators.EasingType.BackIn;

		bool _itemLabelsVisible = true;

		Model.MysteryBoxRef _item;
		Model.MysteryBoxRef _alternativeItem;
		float _itemLabelsAlpha;
		readonly List<MysteryBoxContentItemPlate> _plates = new List<MysteryBoxContentItemPlate>();
		bool _onlyCenteredItemVisible;
		bool _stopped;
		bool _claimed;
		readonly List<Action> _pendingGiveRewardActions = new List<Action>();
		Camera _camera;
		float _appearAnimationTime;

		public override bool IsForStoreItem(Model.StoreItemRef storeItem)
		{
			return storeItem is Model.MysteryBoxRef;
		}

		public void OnClaim()
		{
			_claimed = true;
			ToggleClaimButton(false);
		}

		public void OnStop()
		{
			_stopped = true;
			ToggleStopButton(false);
		}

		protected override void OnActivate()
		{
			base.OnActivate();
			CustomAndroidUtils.isMysteryBoxActive = true;
			_camera = UICamera.list[0].cachedCamera;
			_item = _storeItem as Model.MysteryBoxRef;
			// The alternative is another box with the same item_id and the same ordered list of
			// reward store ids; Find yields null when there is none, which hides the second
			// button.
			_alternativeItem = Env.play.reference.GetAll<Model.MysteryBoxRef>().Find(m => m.item_id == _item.item_id && 
			     m != _item && m.items.Select(i => i.storeItemId).SequenceEqual(_item.items.Select(i => i.storeItemId)));
			Init();
		}

		protected override void OnDeactivate()
		{
			base.OnDeactivate();
			CustomAndroidUtils.isMysteryBoxActive = false;
			// Reward actions still pending run before the plates go away, and screen switching,
			// which a purchase turns off, is restored.
			_pendingGiveRewardActions.ForEach(a => a());
			_pendingGiveRewardActions.Clear();
			RemoveAllItems();
			ToggleScreenSwitchEnabled(true);
		}

		protected void OnBuy(Model.MysteryBoxRef mysteryBox, Model.CountableItem.Type currency, int price)
		{
			Env.play.TryToBuy(mysteryBox,
			                  currency,
			                  price,
							  true,
			                  (i, c, p, b) => 
			          {
								  // Screen switching stays locked and the buy buttons hidden until
								  // the spin finishes or the panel deactivates.
								  ToggleScreenSwitchEnabled(false);
								  HideBuyButtons();
					              Env.play.BuyAndOpenMysteryBox(i, c, p, b, OnItemGiven);
			          });
		}

		IEnumerator SpinCoroutine(List<KeyValuePair<string, Action>> rewardsAndActions)
		{
			// speed up
			ToggleClaimButton(false);
			// Speed climbs toward MAX_SPEED at 1700 per second, reaching 3700 after about 2.2 s.
			// Each frame the view moves speed × deltaTime.
			float speed = 0;
			while (speed < MAX_SPEED)
			{
				speed = Mathf.MoveTowards(speed, MAX_SPEED, Time.deltaTime * 1700f);
				ScrollView.MoveRelative(new Vector3(Time.deltaTime * speed, 0f, 0f));
				yield return new WaitForEndOfFrame();
			}

			const float OKAY_SPEED_TOLERANCE = 0.1f;
			while(Mathf.Abs(1f - speed / MAX_SPEED) > OKAY_SPEED_TOLERANCE)
			{
				ScrollView.MoveRelative(new Vector3(Time.deltaTime * speed, 0f, 0f));
				yield return new WaitForEndOfFrame();
			}

			// wait a little
			ToggleClaimButton(true);
			// The claim button is offered for up to 2 s. The view holds still for the first 0.1 s,
			// then scrolls at full speed until OnClaim sets _claimed or the time runs out.
			float waitCounter = DELAY_AFTER_MAX_SPEED;
			float claimCounter = 2.0f;
			while (!_claimed && claimCounter > 0)
			{
				claimCounter -= Time.deltaTime;
				if (waitCounter <= 0)
				{
					ScrollView.MoveRelative(new Vector3(Time.deltaTime * speed, 0f, 0f));
				}
				else
				{
					waitCounter -= Time.deltaTime;
				}
				yield return new WaitForEndOfFrame();
			}
			ToggleClaimButton(false);
			ToggleStopButton(true);
			// Integer division gives 700. The rate below is 3000 / 700 × 1000 ≈ 4286 per second,
			// so slowing from 3700 to 700 takes about 0.7 s. Pressing Stop jumps straight to 700.
			const float SLOW_DOWN_SPEED = 1400 / 2;


			// slow down
			while (speed > SLOW_DOWN_SPEED)
			{
				if (_stopped)
				{
					speed = SLOW_DOWN_SPEED;
					break;
				}
				speed = Mathf.MoveTowards(speed, SLOW_DOWN_SPEED, Time.deltaTime * (DECELERATION / SLOW_DOWN_SPEED * 1000f));
				ScrollView.MoveRelative(new Vector3(Time.deltaTime * speed, 0f, 0f));
				yield return new WaitForEndOfFrame();
			}
			ToggleStopButton(false);

			// wait more
			waitCounter = DELAY_AFTER_STOP;
			// The view keeps drifting at the slowed speed for DELAY_AFTER_STOP before the focus
			// starts.
			while (waitCounter > 0)
			{
				waitCounter -= Time.deltaTime;
				ScrollView.MoveRelative(new Vector3(Time.deltaTime * speed, 0f, 0f));
				yield return new WaitForEndOfFrame();
			}

			// go to backup screen
			ISoundEffect soundEffect = Env.sound.PlayEffect(TutorialProps.MysteryBoxSound, true);
			float gotoSpeed = MAX_SPEED_AFTER_STOP;
			PlayBoxOpenAudio(soundEffect);
			// The first reward's store item id is the focus target. The focus runs as its own
			// coroutine, so the hiding steps below happen while the view moves toward that plate.
			StartCoroutine(FocusOn(rewardsAndActions[0].Key, gotoSpeed, false, FOCUS_DAMPING));

			// hide all except center one
			ToggleLabelsVisible(false);
			yield return new WaitForSeconds(0.1f);
			ToggleOnlyCenteredItemVisible(true);
			yield return new WaitForSeconds(0.1f);
			// Every plate except the first in the list is hidden, one per frame.
			bool first = true;
			foreach (var plate in _plates)
			{
				if (first)
				{
					first = false;
					continue;
				}
				plate.Hide();
				yield return new WaitForEndOfFrame();
			}
			ToggleDragEnabled(false);
			yield return new WaitForSeconds(0.1f);

			// show items one by one
			MysteryBoxContentItemPlate focusOnPlate = _plates.Count > 5 ? _plates[_plates.Count - 5] : null;
			if (focusOnPlate != null)
			{
				StartCoroutine(FocusOn(focusOnPlate.Item.id, speed / 2, false, FOCUS_DAMPING));
			}
			foreach (var plate in _plates)
			{
				if (plate == focusOnPlate)
				{
					yield return new WaitForSeconds(FOCUS_MAX_TIME);
				}
				plate.Show();
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForSeconds(0.1f);

			// congratulate!
			float congratulateTime = 3f;
			float congratulateCounter = congratulateTime;
			ToggleBlocker(true);
			CongratulationLabel.gameObject.SetActive(true);
			ItemName.gameObject.SetActive(false);
			ItemDescription.gameObject.SetActive(false);
			InAppPurchasesProps props = Env.props.InAppPurchases;
			ISoundEffect soundEffectCongratulationLoop = Env.sound.PlayEffect(props.PurchaseCongratoLoopSound, true);
			// Each reward action runs once the reveal is done. The list is then emptied so
			// OnDeactivate cannot run the actions a second time.
			_pendingGiveRewardActions.AddRange(rewardsAndActions.Select(r => r.Value));
			_pendingGiveRewardActions.ForEach(a => a());
			_pendingGiveRewardActions.Clear();
			while (congratulateCounter > 0)
			{
				congratulateCounter -= Time.deltaTime;
				yield return new WaitForEndOfFrame();
			}

			ToggleScreenSwitchEnabled(true);
			ToggleBlocker(false);
			ToggleLabelsVisible(true);
			// Init rebuilds the panel for another purchase and restarts the intro focus on the
			// first plate.
			Init();
			InternalConsole.Log(this.GetType() + ".SpinCoroutine", "END");
		}

		IEnumerator FocusOn(string storeItemId, float speed, bool smooth, float damping)
		{
			ToggleDragEnabled(false);
			MysteryBoxContentItemPlate focusedPlate = null;
			bool focused = false;
			float maxSpeed = 0;
			float maxDist = 0f;
			float timeoutTime = FOCUS_MAX_TIME;
			// Search phase: the view scrolls at the given speed until a plate with the target id
			// sits at viewport x between 0 and 0.2, which is 0.3 to 0.5 left of centre. That
			// distance and speed become the reference values for the approach.
			while (!focused)
			{
				if (focusedPlate == null)
				{
					foreach (var plate in _plates)
					{
						if (plate.Item.id == storeItemId)
						{
							float x = GetViewPosXForPlate(plate);
							float dist = 0.5f - x;
							if (dist > 0.3f &&
							    dist < 0.5f)
							{
								focusedPlate = plate;
								maxSpeed = speed;
								maxDist = dist;
							    break;
							}
						}
					}
					ScrollView.MoveRelative(new Vector3(Time.deltaTime * speed, 0f, 0f));
				}
				else
				{
					float dist = 0.5f - GetViewPosXForPlate(focusedPlate);
					// The viewport distance is scaled by the same width Awake gives the clip
					// region. Focusing ends within 1 unit of centre or after FOCUS_MAX_TIME,
					// whichever comes first.
					float localDist = dist * Utils.GetWidth();
					timeoutTime -= Time.deltaTime;
					if (Mathf.Abs(localDist) <= 1f ||
						timeoutTime < 0f)
					{
						focused = true;
					}
					else
					{
						float distFactor = dist / maxDist;
						// Lerp clamps its factor, so in smooth mode full speed holds until half
						// the starting distance remains, then drops linearly to zero.
						speed = Mathf.Lerp(0f, maxSpeed, distFactor * 2f);
						float delta = smooth ? 
										  Time.deltaTime * speed * Mathf.Sign(localDist) 
									    : Mathf.Lerp(0f, localDist, Time.deltaTime * damping);
						ScrollView.MoveRelative(new Vector3(delta, 0f, 0f));
					}
				}
				yield return new WaitForEndOfFrame();
			}
			ToggleDragEnabled(true);
			yield return null;
		}

		protected override void Awake()
		{
			base.Awake();
			var panel = ScrollView.GetComponent<UIPanel>();
			Vector4 baseClipRegion = panel.baseClipRegion;
			// The clip width is set to Utils.GetWidth so plates show across that full width,
			// matching the distance scale FocusOn uses.
			baseClipRegion.z = Utils.GetWidth();
			panel.baseClipRegion = baseClipRegion;
		}
		

		void LateUpdate()
		{
			// Alpha fades in over 0.4 s and scale eases in over 0.2 s after Init resets
			// _appearAnimationTime. The scale starts at 0.01 so plates never collapse to zero.
			float windowAlpha = Mathf.Lerp(0f, 1f, _appearAnimationTime / 0.4f);
			float baseScale = UIAnimation.Interpolators.Easing.circOut(Mathf.Lerp(0.01f, 1f, _appearAnimationTime / 0.2f), 0, 1, 1);
			_appearAnimationTime += Time.deltaTime;

			// Labels fade at 2 per second, so a full fade takes 0.5 s.
			_itemLabelsAlpha = Mathf.MoveTowards(_itemLabelsAlpha, _itemLabelsVisible ? 1 : 0, Time.deltaTime * 2);
			float widthFactor = _onlyCenteredItemVisible ? 20 : WidthFactor;
			var interpolator = UIAnimation.Interpolators.Easing.GetInterpolator(ScaleEasing);
			foreach (var plate in _plates)
			{
				float viewPosX = GetViewPosXForPlate(plate);
				// Factor is 1 at the centre and 0 once a plate is 1/(2·widthFactor) away in
				// viewport units. With WidthFactor 1, a plate at x 0.75 gets 0.5. The centred-only
				// mode's 20 drops everything beyond 0.025 to ScaleFrom and AlphaFrom.
				float factor = 1f - Mathf.Clamp(2f * Mathf.Abs(viewPosX - 0.5f) * widthFactor, 0f, 1f);
				// 		0 -------> 1        linear
				// 		0 --> 1              easein
				// 		            0 --> 1  easeout
				float lerpFactor = interpolator(factor, 0, 1, 1);
				float floatScale = Mathf.Lerp(ScaleFrom, ScaleTo, lerpFactor) * baseScale;
				plate.cachedTransform.localScale = new Vector3(floatScale, floatScale, floatScale);
				float floatAlpha = Mathf.Lerp(AlphaFrom, AlphaTo, lerpFactor) * windowAlpha;
				plate.Widget.alpha = floatAlpha;
				// Labels use LabelAlphaFactor instead; with 5 a label is gone 0.1 from centre, and
				// _itemLabelsAlpha fades all of them together.
				plate.Label.alpha = _itemLabelsAlpha * (1f - Mathf.Clamp(2f * Mathf.Abs(viewPosX - 0.5f) * LabelAlphaFactor, 0f, 1f));
			}
		}

		void Init()
		{
			_claimed = _stopped = false;
			ItemName.nonLocalizedText = Env.play.GetLocalizedName(_item);
			CongratulationLabel.gameObject.SetActive(false);
			ItemName.gameObject.SetActive(true);
			ItemDescription.gameObject.SetActive(true);
			// The description names the box's first reward only when that item can still be added;
			// otherwise it uses the generic text. First throws if the box has no rewards.
			var box = Env.play.reference.Get<Model.StoreItemRef>(_item.items.First().storeItemId);
			var lid = Strings.GetString(box.lid);
			var canBeAdded = Env.play.rules.CanBeAdded(box.item_id);
			ItemDescription.nonLocalizedText = canBeAdded ? 
				Strings.GetStringFormat("LID_MYSTERY_BOX_DESCRIPTION", lid) : 
				Strings.GetString("LID_MYSTERY_BOX_GENERIC_DESCRIPTION");
			ToggleClaimButton(false);
			ToggleStopButton(false);
			ToggleBlocker(false);
			ToggleLabelsVisible(true);
			ToggleOnlyCenteredItemVisible(false);
			SetupBuyButtons();
			PopulateItems();
			_appearAnimationTime = 0f;
			// Running spins or focuses are stopped so only the new intro focus moves the view.
			// _plates.First needs at least one reward to have produced a plate.
			StopAllCoroutines();
			StartCoroutine(FocusOn(_plates.First().Item.id, 2000f, false, 10f));
		}

		void PopulateItems()
		{
			RemoveAllItems();
			// With fewer than 8 rewards the list repeats to fill the wrapping grid; for example, 3
			// rewards give (8/3 + 1) × 3 = 9 slots. Eight or more are used once each.
			int count = _item.items.Count < 8 ? (8 / _item.items.Count + 1) * _item.items.Count : _item.items.Count;
			for (int i = 0; i < count; i++)
			{
				int itemIndex = i % _item.items.Count;
				var itemInBox = _item.items[itemIndex];
				var storeItem = Env.play.reference.Get<Model.StoreItemRef>(itemInBox.storeItemId);
				// Rewards not found or not addable are skipped, so the plate count can be below
				// the slot count.
				if (storeItem == null || !Env.play.rules.CanBeAdded(storeItem.item_id))
				{
					continue;
				}
				var plate = MysteryBoxContentItemPlate.Create();
				plate.gameObject.PlaceUnderAndApplyLayer(Grid.transform);
				plate.Init(storeItem, itemIndex == 0);
				_plates.Add(plate);
			}
			// Sorting and resetting put the freshly built plates at the grid's starting position.
			Grid.SortBasedOnScrollMovement();
			ScrollView.ResetPosition();
		}

		float GetViewPosXForPlate(MysteryBoxContentItemPlate plate)
		{
			return _camera.WorldToViewportPoint(plate.cachedTransform.position).x;
		}

		void RemoveAllItems()
		{
			_plates.ForEach(i => i.Remove());
			_plates.Clear();
		}
		
		void OnItemGiven(List<KeyValuePair<string, Action>> rewardsAndActions)
		{
			// Any focus or earlier spin is stopped first so only one coroutine drives the scroll
			// view.
			StopAllCoroutines();
			StartCoroutine(SpinCoroutine(rewardsAndActions));
		}

		void SetupBuyButtons()
		{
			BuyButtonNormal.gameObject.SetActive(true);
			BuyButtonNormal.InitRegular(_item, (c, p) => OnBuy(_item, c, p));
			if (_alternativeItem != null)
			{
				BuyButtonAlternative.gameObject.SetActive(true);
				BuyButtonAlternative.InitRegular(_alternativeItem, (c, p) => OnBuy(_alternativeItem, c, p));
				// The alternative button's label carries that box's amount.
				BuyButtonAlternativeLabel.nonLocalizedText = Strings.GetStringFormat("LID_SPIN_X", _alternativeItem.amount);
			}
			else
			{
				BuyButtonAlternative.gameObject.SetActive(false);
			}
		}

		protected override void HideBuyButtons()
		{
			BuyButtonNormal.gameObject.SetActive(false);
			BuyButtonAlternative.gameObject.SetActive(false);
		}

		void ToggleClaimButton(bool show)
		{
			ClaimButton.SetActive(show);
		}

		void ToggleStopButton(bool show)
		{
			StopButton.SetActive(show);
		}

		void ToggleDragEnabled(bool dragEnabled)
		{
			DragCollider.SetActive(dragEnabled);
		}

		void ToggleBlocker(bool blockerEnabled)
		{
			// An unchanged state returns early so the fade is not replayed. Otherwise FadeSprite
			// animates between alpha 0 and 0.6 over 0.3 s.
			if(Blocker.activeSelf == blockerEnabled)
			{
				return;
			}

			Blocker.gameObject.SetActive(blockerEnabled);
			NGUITools.AddMissingComponent<UIAnimation.UIAnimationAlpha>(FadeSprite.gameObject)
				.Setup(blockerEnabled ? 0f : 0.6f, blockerEnabled ? 0.6f : 0f,
					0f, 0.3f, UIAnimation.Interpolators.EasingType.Linear).ForcePlay();
		}

		void ToggleScreenSwitchEnabled(bool switchEnabled)
		{
			ScreensManager.Instance.IsSwitchEnabled = switchEnabled;
		}

		void ToggleLabelsVisible(bool visible)
		{
			_itemLabelsVisible = visible;
		}

		void ToggleOnlyCenteredItemVisible(bool toggle)
		{
			_onlyCenteredItemVisible = toggle;
		}
    }
}

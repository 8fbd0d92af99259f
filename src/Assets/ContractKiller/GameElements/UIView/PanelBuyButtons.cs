/*
 * Builds and animates the row of buy buttons for one store item. UpdateItem destroys the old
 * buttons and makes up to three. The sc button and then the tc button are made only when priced
 * and when the item has no watchdog entry. The hc button's price, for a watchdog item, is the
 * converted cost of the time remaining. The first button goes to the top slot and later ones to
 * the bottom. Update counts watchdog time down, rebuilds when the converted price changes, and
 * hides the panel at zero. Presses pass currency and price to the receiver given to Init.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.Localization;

namespace Zenmetor.ContractKiller3
{
    public class PanelBuyButtons : MonoBehaviour
    {
        /// <summary>
        /// Extra shift that is added to both the shown position and the off-screen position.
        /// </summary>
        [HideInInspector]
        public Vector3 ShiftPos = Vector3.zero;
        public Vector3 OffscreenOffset = new Vector3(0f, -300f, 0f);

        /// <summary>
        /// Captured in Awake, before any animation moves the panel. Show and OffScreenPos are both
        /// measured from it.
        /// </summary>
        public Vector3 OriginalPosition { get; private set; }

        public Transform ButtonOffsetTop;
        public Transform ButtonOffsetBot;

        public UITimerLabel TimerLabel;

        private List<StoreBuyButton> _buttons = new List<StoreBuyButton>();

        private int _priceSC;
        private int _priceHC;
        private int _priceTC;

        private ButtonBuy.IReceiver _receiver;

        private Zenmetor.UIAnimation.UIAnimationAlphaPanel _animationAlpha;
        private Zenmetor.UIAnimation.UIAnimationMoveAbsolute _animationMove;

        private Zenmetor.ContractKiller3.Model.StoreItemRef _itemRef;

        /// <summary>
        /// _timerToEnd holds the seconds left on a watchdog item, and zero means no countdown.
        /// _lastCheck holds the whole second used at the last rebuild.
        /// </summary>
        private float _timerToEnd;
        private int _lastCheck;

        public void Init(ButtonBuy.IReceiver receiver)
        {
            _receiver = receiver;

            CustomAndroidUtils.Instance.PanelBuyButtonFix();
        }

        public void UpdateItem(Zenmetor.ContractKiller3.Model.StoreItemRef itemRef)
        {
            _itemRef = itemRef;

            TimerLabel.gameObject.SetActive(false);

            // Old buttons are removed on every call, so rebuilds triggered from Update never stack
            // buttons.
            foreach(var item in _buttons)
            {
                Destroy(item.gameObject);
            }
            _buttons.Clear();

            if (itemRef != null)
            {
                _priceSC = Env.play.rules.GetPrice(itemRef, CountableItem.Type.sc);
                _priceHC = Env.play.rules.GetPrice(itemRef, CountableItem.Type.hc);
                _priceTC = Env.play.rules.GetPrice(itemRef, CountableItem.Type.tc);

                bool showSC = _priceSC > 0;
                bool showHC = _priceHC > 0;
                bool showTC = _priceTC > 0;

                // A watchdog entry for the item suppresses the sc and tc buttons and enters the hc
                // branch even when the item's hc price is zero.
                var watchdogItem = Env.watchdog.GetItem(itemRef.id);

                if (showSC && watchdogItem == null)
                {
                    _buttons.Add(StoreBuyButton.CreateButton(ButtonOffsetTop,
                                                        CountableItem.Type.sc, _priceSC,
                                                        0, OnSCButtonPressed));
                }

                if (showTC && watchdogItem == null)
                {
                    // tc only takes the top slot when no sc button was made.
                    _buttons.Add(StoreBuyButton.CreateButton(_buttons.Count == 0 ? ButtonOffsetTop : ButtonOffsetBot,
                                                        CountableItem.Type.tc, _priceTC,
                                                        0, OnTCButtonPressed));
                }

                _timerToEnd = 0;
                _lastCheck = 0;

                if (showHC || watchdogItem != null)
                {
                    // With a watchdog item, the sc and tc buttons are never made, yet hc still
                    // takes the bottom slot.
                    var offset = _buttons.Count == 0 && watchdogItem == null ? ButtonOffsetTop : ButtonOffsetBot;

                    if (watchdogItem != null)
                    {
                        TimerLabel.gameObject.SetActive(true);

                        _timerToEnd = (float)(watchdogItem.ExpirationTime - Env.serverTime.UtcNow).TotalSeconds;
                        _lastCheck = (int)_timerToEnd;

                        // Hours are shown only above one hour: 5400 seconds gives true and 1800
                        // gives false.
                        TimerLabel.Hours = _timerToEnd > 3600;

                        // Replaces the item's hc price with the converted cost of the remaining
                        // seconds.
                        _priceHC = Env.play.rules.GetConvertedHCPrice(CountableItem.Type.time, (int)_timerToEnd);
                        TimerLabel.UpdateTimer((int)_timerToEnd);
                    }

                    // A price of zero, stored or converted, means no hc button is made.
                    if (_priceHC > 0)
                    {
                        var button = StoreBuyButton.CreateButton(offset,
                                                        CountableItem.Type.hc, _priceHC,
                                                        0, OnHCButtonPressed);

                        // The info label only appears for items whose timer is positive.
                        button.InfoLabel.gameObject.SetActive(_itemRef.Get_timer() > 0);
                        // The text depends on whether any button exists yet: a lone hc button gets
                        // the _2 text, otherwise the _1 text.
                        button.InfoLabel.nonLocalizedText = Strings.GetString(_buttons.Count == 0 ? "LID_INSTANT_UPGRADE_2" : "LID_INSTANT_UPGRADE_1");

                        _buttons.Add(button);
                    }
                }

                foreach(var button in _buttons)
                {
                    // Every button gets the upgrade sound, if it has a sound component.
                    var sound = button.GetComponent<UIButtonSound>();
                    if (sound != null)
                    {
                        sound.type = UIButtonSound.ButtonSound.Upgrade;
                    }
                }
            }
        }

        public void Show()
        {
            gameObject.SetActive(true);

            if (_animationMove != null)
            {
                // Starts from the current position, so a show that interrupts a hide continues
                // from where the panel is.
                _animationMove.Setup(transform.localPosition, OriginalPosition + ShiftPos, 0, 0.33f, Zenmetor.UIAnimation.Interpolators.EasingType.CircularOut)
                              .ForcePlay();
            }

            _animationAlpha.Setup(_animationAlpha.panel.alpha, 1f, 0, 0.2f, Zenmetor.UIAnimation.Interpolators.EasingType.Linear)
                           .ForcePlay();
        }

        public void Hide()
        {
            if (_animationMove != null)
            {
                // Deactivation waits for the move to finish. Without a move animation, only the
                // alpha fades and the object stays active.
                _animationMove.Setup(transform.localPosition, OffScreenPos, 0, 0.5f, Zenmetor.UIAnimation.Interpolators.EasingType.CircularOut)
                              .ForcePlay(() => gameObject.SetActive(false));
            }

            _animationAlpha.Setup(_animationAlpha.panel.alpha, 0f, 0, 0.2f, Zenmetor.UIAnimation.Interpolators.EasingType.Linear)
                           .ForcePlay();
        }

        public void HideInstant()
        {
            transform.localPosition = OffScreenPos;
            gameObject.SetActive(false);
        }

        private void OnSCButtonPressed()
        {
            // Only PvP base items need the online check for sc and hc, while tc always needs it. A
            // failed check sends buy-failed instead of calling the receiver.
            if(_itemRef.id.Contains("PvP_Base") && Env.CheckOnlineRestart())
            {
                GameMessenger.Get<MessageBuyOperationFailed>().Send();
                return;
            }
            _receiver.OnBuyButtonPressed(CountableItem.Type.sc, _priceSC);
        }

        private void OnHCButtonPressed()
        {
            if (_itemRef.id.Contains("PvP_Base") && Env.CheckOnlineRestart())
            {
                GameMessenger.Get<MessageBuyOperationFailed>().Send();
                return;
            }
            _receiver.OnBuyButtonPressed(CountableItem.Type.hc, _priceHC);
        }

        private void OnTCButtonPressed()
        {
            if (Env.CheckOnlineRestart())
            {
                GameMessenger.Get<MessageBuyOperationFailed>().Send();
                return;
            }
            _receiver.OnBuyButtonPressed(CountableItem.Type.tc, _priceTC);

        }  

        private void Awake()
        {
            OriginalPosition = transform.localPosition;

            // The alpha animation is always added. The move animation is optional, and when it is
            // present the panel starts hidden off-screen.
            _animationAlpha = gameObject.AddComponent<Zenmetor.UIAnimation.UIAnimationAlphaPanel>();
            _animationMove = gameObject.GetComponent<Zenmetor.UIAnimation.UIAnimationMoveAbsolute>();

            if (_animationMove != null)
            {
                HideInstant();
            }
        }

        private void Update()
        {
            if (_timerToEnd > 0 && _itemRef != null)
            {
                _timerToEnd -= Env.realTime.Delta;

                TimerLabel.UpdateTimer((int)_timerToEnd);

                // The price is compared at most once per whole second. For example, at 120.4
                // seconds with _lastCheck at 121, a changed converted price triggers UpdateItem,
                // which reads the timer from the server clock again.
                if (_lastCheck != (int)_timerToEnd)
                {

                    if (_priceHC != Env.play.rules.GetConvertedHCPrice(CountableItem.Type.time, (int)_timerToEnd))
                    {
                        _lastCheck = (int)_timerToEnd;
                        UpdateItem(_itemRef);
                    }
                }

                // Once the time reaches zero or below, the panel hides, and the guard above stops
                // this block from running again.
                if (_timerToEnd <= 0)
                {
                    Hide();
                }
            }
        }

        private Vector3 OffScreenPos
        {
            get
            {
                // For example, an original position of (0, 50, 0), the default offset (0, -300, 0)
                // and no shift give (0, -250, 0).
                return OriginalPosition + OffscreenOffset + ShiftPos;
            }
        }
    }
}

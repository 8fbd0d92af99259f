/*
 * Shows a charging weapon's charge level as a row of pieces plus a number. A weapon change message
 * rebuilds the row when the new weapon charges, and otherwise turns off fire handling. Charging
 * messages set the level, and a fire press while enabled resets it to zero. At zero charge the
 * indicator deactivates its own object; since deactivation does not run OnDestroy, its
 * subscriptions remain and a later charge can show it again.
 */
using System;
using UnityEngine;
using NGUIControlsLibrary;

namespace Zenmetor.ContractKiller3
{
    public class WeaponChargeIndicator : MonoBehaviour, Message.ISubscriber, MessageInput.ISubscriber,
        MessagePlayerWeaponChangeStarted.ISubscriber, MessageWeaponCharging.ISubscriber
    {
        public ProgressDotsControl ProgressControl;
        public LabelLocalization Label;
        public int BarWidth;
        public int Spacing;

        private bool _enabled;
        private int _maxCharges;
        private int _pieceWidth;

        private void Start()
        {
            _enabled = false;
            SetVisible(false);
            GameMessenger.Get<MessagePlayerWeaponChangeStarted>().Subscribe(this);
            GameMessenger.Get<MessageInput>().Subscribe(this);
            GameMessenger.Get<MessageWeaponCharging>().Subscribe(this);
        }

        private void OnDestroy()
        {
            GameMessenger.UnsubscribeFromAll(this);
        }

        private void SetVisible(bool visible)
        {
            gameObject.SetActive(visible);
        }

        private void SetValue(float t)
        {
            // Maps the 0..1 charge fraction to whole charges by flooring: with three max charges,
            // 0.5 gives 1 and 0.99 gives 2.
            SetValue(Mathf.FloorToInt(t * _maxCharges));
        }

        private void SetValue(int charge)
        {
            SetVisible(charge > 0);
            // Marks are zero-based, so a charge of 1 marks dot 0; a charge of zero passes -1 and
            // hides the object.
            ProgressControl.Mark(charge - 1);
            Label.nonLocalizedText = charge > 0 ? charge.ToString() : string.Empty;
        }

        #region MessagePlayerWeaponChangeStarted.ISubscriber
        public void OnPlayerWeaponChangeStarted(PlayerWeapon newWeapon)
        {

            var weapon = newWeapon as ChargingPlayerWeapon;
            if (weapon != null)
            {
                _enabled = true;

                _maxCharges = weapon.max_charges;

                // Integer division happens before the float cast: BarWidth 100, Spacing 4 and
                // three charges give (100 - 8) / 3 = 30, with an offset of 34 between pieces.
                var width = Mathf.FloorToInt((float)((BarWidth - (_maxCharges - 1) * Spacing) / _maxCharges));
                ProgressControl.Offset = Spacing + width;
                ProgressControl.Create(_maxCharges);
                foreach (var dot in ProgressControl.Dots)
                {
                    var piece = dot as WeaponChargePiece;
                    piece.SetWidth(width);
                }
            }
            else
            {
                _enabled = false;
            }
        }
        #endregion

        #region MessageInput.ISubscriber
        public void OnInput(MessageInput.Type inputType, bool pressed)
        {
            if (_enabled && inputType == MessageInput.Type.Fire)
            {
                SetValue(0);
            }
        }
        #endregion

        #region MessageWeaponCharging.ISubscriber
        public void OnWeaponCharging(float t)
        {
            SetValue(t);
        }
        #endregion
    }
}

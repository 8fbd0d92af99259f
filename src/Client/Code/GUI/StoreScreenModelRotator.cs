/*
 * Shows a store weapon model on a pivot that the player can spin by dragging. Init loads a prefab,
 * moves the children of its StoreWeaponModel pivot under this pivot, and discards the rest. It
 * then replays the show animation and can turn the model toward a 180° yaw. When not pressed,
 * Update either eases toward that target once the show animation is mostly done, or spins at a
 * speed that decays from the last drag speed toward the configured auto speed. The model is hidden
 * whenever a dialog is open, checked again on each dialog visibility message.
 */
using System;
using UnityEngine;
using UIAnimation = Zenmetor.UIAnimation.UIAnimation;

namespace Zenmetor.ContractKiller3
{
    public class StoreScreenModelRotator : MonoBehaviour, Message.ISubscriber, MessageDialogsSetVisibility.ISubscriber
    {
        public Transform RotationPivot;
        public float RightPanelWidth;
        public float DragRotateSpeedY = 1f;
        public float DragRotateSpeedX = 1f;
        public float MaxDragRotateSpeedX = 12f;
        public UIAnimation.UIAnimation ShowAnimation;
        public bool AutorotationEnabled = true;
        public float AutorotationDamping = 3;

        #region MonoBehaviour

        void Awake()
        {
            // Both speeds come from reference data under these keys.
            _autoRotateSpeed = Model.RefUtils.GetFloat(Env.play.reference, "store_auto_rotate_speed");
            _stopAcceleration = Model.RefUtils.GetFloat(Env.play.reference, "store_stop_acceleration_speed");
            _pressed = false;

            // Fits the drag area to the screen minus the right panel. A 1280 screen and a 400
            // panel give x = 440 and a width scale of 880.
            var rightPanelWidth = Utils.GetWidth() - RightPanelWidth;

            var trans = transform;
            trans.localPosition = new Vector3(rightPanelWidth / 2, trans.localPosition.y, trans.localPosition.z);
            transform.localScale = new Vector3(rightPanelWidth, trans.localScale.y, trans.localScale.z);

            // A starting sign of -1 fixes the idle spin direction before any drag.
            _lastTouchSign = -1;
            _lastRotateSpeed = _autoRotateSpeed;
            ShowAnimation.SetSkipFrame(2);
        }

        void Start()
        {
            GameMessenger.Get<MessageDialogsSetVisibility>().Subscribe(this);
        }

        void Update()
        {
            // While pressed, only OnDrag rotates the model.
            if (_pressed)
                return;

            // Eases the drag speed back toward the auto speed. With _stopAcceleration 2 and
            // deltaTime 0.02, a speed of 500 aiming at 30 becomes 481.2 after one frame.
            _lastRotateSpeed = Mathf.Lerp(_lastRotateSpeed, _autoRotateSpeed, _stopAcceleration * Time.deltaTime);

            // Autorotation waits until the show animation has stopped or passed 70% of its
            // progress.
            if (_autorotation && 
                (!ShowAnimation.isPlaying || ShowAnimation.factor > 0.7f))
            {
                RotationPivot.localRotation = Quaternion.Lerp(RotationPivot.localRotation, _autorotationAngle, Time.deltaTime * AutorotationDamping);
                // Autorotation ends once within 0.01 degrees of the target, and the free spin then
                // takes over.
                _autorotation = Mathf.Abs(Quaternion.Angle(RotationPivot.localRotation, _autorotationAngle)) > 0.01f;
            }
            else
            {
                var angle = _lastTouchSign * _lastRotateSpeed * Time.deltaTime;
                RotationPivot.Rotate(Vector3.up, angle);
            }
        }

        void OnDestroy()
        {
            GameMessenger.UnsubscribeFromAll(this);
        }

        #endregion

        public void Init(string modelPath)
        {
			// Clearing first means a failed load leaves an empty pivot, not the previous model.
			Clear();

			var instance = Utils.LoadAndInstantiate(modelPath);
			if (instance == null)
			    return;
			
            _model = instance.GetComponent<StoreWeaponModel>();

            // This loop ends only because Utils.PlaceUnder takes each child out of the model's
            // pivot, so index 0 is always the next one.
            while (_model.RotationPivot.transform.childCount > 0)
            {
                Utils.PlaceUnder(_model.RotationPivot.transform.GetChild(0).gameObject, RotationPivot);
            }

			// The moved parts now live under RotationPivot, and the leftover instance is
			// destroyed.
			GameObject.Destroy(instance);

            ShowAnimation.ForcePlay();

			if (AutorotationEnabled)
            {
                SetAutorotation(new Vector3(0, 180, 0));
            }
			
			RefreshModelVisibility();
        }

        public void Clear()
        {
            RotationPivot.DestroyChilds();
            _model = null;
        }

        private void OnPress(bool isPressed)
        {
            // NGUI press event. Each press resets the speed and the timestamp used by OnDrag's
            // speed estimate.
            _pressed = isPressed;
            if (_pressed)
            {
                _lastTouchTime = Time.time;
                _lastRotateSpeed = _autoRotateSpeed;
            }
        }

        private void OnDrag(Vector2 delta)
        {
            // Dragging cancels autorotation and spins against the drag's x direction. The step is
            // capped at MaxDragRotateSpeedX * deltaTime degrees, so a delta.x of 20 at 60 fps is
            // cut to 0.2.
            _autorotation = false;
            _lastTouchSign = -Mathf.Sign(delta.x);
            var speed = Math.Abs(delta.x * DragRotateSpeedX);
            speed = Mathf.Clamp(speed, 0, MaxDragRotateSpeedX * Time.deltaTime);
            RotationPivot.Rotate(Vector3.up, _lastTouchSign * speed);
            // The release spin speed is degrees per second since the last press or drag.
            _lastRotateSpeed = speed / (Time.time - _lastTouchTime);
            _lastTouchTime = Time.time;
        }

        public void OnDialogsSetVisibility()
        {
            RefreshModelVisibility();
        }

        private void RefreshModelVisibility()
        {
            // When the model is shown again, its children are put back on the Default layer.
            bool hasDialogs = Singleton.Instance.AreAnyDialogs();
            RotationPivot.gameObject.SetActive(!hasDialogs);
            if (!hasDialogs)
                NGUITools.SetChildLayer(RotationPivot.transform, LayerMask.NameToLayer("Default"));
        }

        private void SetAutorotation(Vector3 angle)
        {
            _autorotationAngle = Quaternion.Euler(angle);
            _autorotation = true;
        }
        private StoreWeaponModel _model;
        private float _autoRotateSpeed;
        private float _stopAcceleration;
        private bool _pressed;
        private float _lastRotateSpeed;
        private float _lastTouchSign;
        private float _lastTouchTime;

        private bool _autorotation;
        private Quaternion _autorotationAngle;
    }
}

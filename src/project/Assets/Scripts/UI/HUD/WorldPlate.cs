/*
 * Base for HUD widgets that follow a point in the world. Each LateUpdate it projects the
 * subclass's point into HUD-camera space, moves the widget there and scales it by camera distance
 * and by the player camera's field of view. The eight range and multiplier settings are read once
 * in Awake from reference data. A null position or an off-screen point sets the scale to zero
 * instead of deactivating the object, and subclasses learn the visibility through OnLateUpdate.
 */
using Zenmetor.ContractKiller3.Model;
using UnityEngine;

namespace Zenmetor.ContractKiller3.HUD
{
    public abstract class WorldPlate : MonoBehaviour
    {
        private float _minDistance;
        private float _maxDistance;
        private float _minDistanceMultiplier;
        private float _maxDistanceMultiplier;
        private float _minFov;
        private float _maxFov;
        private float _minFovMultiplier;
        private float _maxFovMultiplier;

        private Camera _hudCamera = null;

        protected abstract Vector3? GetWorldPosition();

        protected virtual void OnLateUpdate(bool visible)
        {
        }

        #region MonoBehaviour

        protected virtual void Awake()
        {
            if (_hudCamera == null)
            {
                _hudCamera = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("HUD"));
            }

            _minDistance = RefUtils.GetFloat(Env.play.reference, "unit_plate_min_distance");
            _maxDistance = RefUtils.GetFloat(Env.play.reference, "unit_plate_max_distance");
            _minDistanceMultiplier =
                RefUtils.GetFloat(Env.play.reference, "unit_plate_min_distance_multiplyer");
            _maxDistanceMultiplier =
                RefUtils.GetFloat(Env.play.reference, "unit_plate_max_distance_multiplyer");

            _minFov = RefUtils.GetFloat(Env.play.reference, "unit_plate_min_fov");
            _maxFov = RefUtils.GetFloat(Env.play.reference, "unit_plate_max_fov");
            _minFovMultiplier = RefUtils.GetFloat(Env.play.reference, "unit_plate_min_fov_multiplyer");
            _maxFovMultiplier = RefUtils.GetFloat(Env.play.reference, "unit_plate_max_fov_multiplyer");
        }

        protected virtual void LateUpdate()
        {
            bool isVisible = false;
            var unitPos = GetWorldPosition();
            if (unitPos != null)
            {
                float distanceFromCamera;
                Vector3 pos = Utils.TransformCoordFromMainCameraSpace(_hudCamera, unitPos.Value,
                    out distanceFromCamera, out isVisible);

                var fieldOfView = GameplayController.PlayerController.PlayerCameraController.Camera.fieldOfView;

                transform.position = pos;
                // Zero scale hides the plate but leaves it active, so LateUpdate keeps running and
                // the plate reappears once the point is visible again.
                var scale = isVisible ? GetScale(distanceFromCamera, fieldOfView) : 0f;
                transform.localScale = scale * Vector3.one;
            }
            else
            {
                transform.localScale = Vector3.zero;
            }

            OnLateUpdate(isVisible);
        }

        private void OnDestroy()
        {
            _hudCamera = null;
        }

        #endregion

        public virtual void Init()
        {
            gameObject.SetActive(true);
        }

        public virtual void Reset()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Multiplies the distance and FOV factors. For example, a distance range of 10 to 30 with
        /// multipliers 1 to 0.5 and a distance of 20 normalizes to 0.5 and gives a factor of 0.75;
        /// with an FOV factor of 1 the final scale is 0.75.
        /// </summary>
        private float GetScale(float distance, float fov)
        {
            var scale = 1f;

            var distanceVal = NormalizeValue(_minDistance, _maxDistance, distance);
            // Mathf.Lerp clamps its t to 0..1, so distances outside the range use the end
            // multipliers.
            scale *= Mathf.Lerp(_minDistanceMultiplier, _maxDistanceMultiplier,
                distanceVal);

            var fovVal = NormalizeValue(_minFov, _maxFov, fov);
            scale *= Mathf.Lerp(_minFovMultiplier, _maxFovMultiplier, fovVal);

            return scale;
        }

        /// <summary>
        /// Maps val linearly so that min gives 0 and max gives 1; values outside the range fall
        /// below 0 or above 1 and are clamped by the caller's Lerp.
        /// </summary>
        private static float NormalizeValue(float min, float max, float val)
        {
            return (val - min) / (max - min);
        }
    }

}

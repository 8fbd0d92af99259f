/*
 * Switches the player camera between normal player control and being attached to a cutscene dummy
 * transform. Init caches the player's camera controller and must run before SetDummyCamera.
 * SetCameraDummy must supply the dummy first, or the camera is only detached and stays where it
 * was.
 */
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
	public class CutsceneCameraController : MonoBehaviour
	{
		private PlayerCameraController _cameraController;
		private Transform _cameraDummy;
		private Transform _cameraFOVDummy;
		private TypeCameraControll _cameraControlType;
	
		public void Init()
		{
			_cameraController = GameplayController.PlayerController.PlayerCameraController;
		}

		public void SetCameraDummy(Transform dummy, Transform fovDummy)
		{
			_cameraDummy = dummy;
			_cameraFOVDummy = fovDummy;
		}

		public void SetStandardCamera(bool withMotion)
		{
			_cameraControlType = TypeCameraControll.Standard;
			GameplayController.PlayerController.PlayerCameraController.SetControl(withMotion);
			GameplayController.PlayerController.SetPlayerModelVisibility(true);
		}

		public void SetDummyCamera()
		{
			_cameraControlType = TypeCameraControll.FromDummy;
			GameplayController.PlayerController.PlayerCameraController.SetControl(false);
			// The camera is detached before reparenting, so without a dummy it stays at its
			// current world position rather than following the player.
			_cameraController.Camera.transform.parent = null;
			GameplayController.PlayerController.SetPlayerModelVisibility(true);
			DummyControlCamera();
		}

		private void DummyControlCamera()
		{
			if (_cameraDummy != null)
			{
				_cameraController.Camera.transform.parent = _cameraDummy;
				_cameraController.Camera.transform.localPosition = Vector3.zero;
				// The camera sits at the dummy's origin, turned 180 degrees about Y, so it looks
				// opposite to the dummy's forward axis.
				_cameraController.Camera.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);

				if (_cameraFOVDummy != null)
				{
					// The field of view is taken from the FOV dummy's local X. For example, x =
					// -0.01 gives 80 × 0.01 × 57.2958, about 45.8 degrees. A positive x would give
					// a negative value.
					_cameraController.Camera.fieldOfView = - (80f  * _cameraFOVDummy.localPosition.x * Mathf.Rad2Deg);
				}
			}
		}

		private enum TypeCameraControll
		{
			Standard,
			FromDummy
		}
	}
}

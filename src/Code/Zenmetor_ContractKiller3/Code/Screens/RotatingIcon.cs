/*
 * Spins the object about its forward axis at Speed degrees per second of real time, so the spin
 * ignores Time.timeScale.
 */
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
	public class RotatingIcon : MonoBehaviour
    {
		public float Speed = 360f;

		float _lastTime = 360f;

        void Awake()
        {
			_lastTime = Time.realtimeSinceStartup;
        }

        void Update()
        {
            // For example, Speed 360 and 0.5 real seconds since the last frame give a 180-degree
            // turn in the negative direction.
            transform.Rotate(Vector3.forward, - Speed * (Time.realtimeSinceStartup - _lastTime));

			_lastTime = Time.realtimeSinceStartup;
        }
    }
}

/*
 * A status with no UI: Create and Destroy do nothing, and each text assignment is written to the
 * Unity log.
 */
using UnityEngine;

namespace Services
{
    public class OperationStatusLogged : IOperationStatus
    {
        public OperationStatusLogged() {}

        public void Create() {}
        public void Destroy() {}
        public string text {set{UnityEngine.Debug.Log("OperationStatus.text = " + value);}}
    }
}

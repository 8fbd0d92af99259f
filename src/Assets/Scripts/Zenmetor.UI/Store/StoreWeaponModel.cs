/*
 * Holds the transforms of a store weapon model and, in the scene view, draws a small yellow sphere
 * at the rotation pivot when one is assigned.
 */
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
    public class StoreWeaponModel : MonoBehaviour
    {
        public Transform Weapon;
        public Transform RotationPivot;
        public Transform SilencerDummy;

        public const float GIZMO_SPHERE_RADIUS = 0.04f;

        private void OnDrawGizmos()
        {
            if ( RotationPivot != null )
            {
                Gizmos.color = Color.yellow;
                Gizmos.DrawSphere( RotationPivot.position, GIZMO_SPHERE_RADIUS );
            }
        }
    }
}

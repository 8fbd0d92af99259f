/*
 * At Awake, places one arrow sprite under each child of ArrowsPositions. Select then animates the
 * arrow whose slot name matches to a large scale and every other arrow to a small one. In the
 * editor, OnDrawGizmos draws a triangle at each slot to show where an arrow will point.
 */
using System.Collections.Generic;
using Zenmetor.UIAnimation;
using Zenmetor.UIAnimation.Interpolators;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
    public class UpgradesIcon : MonoBehaviour
    {
        private const string ARROW_RESOURCE_PATH = "GUI/Menu/Prefabs/ParameterArrow";
        private const float GIZMO_LINE_LENGTH = 0.14f;

        /// <summary>
        /// One sprite per child of ArrowsPositions, and none if ArrowsPositions is unset.
        /// </summary>
        private List<UISprite> _arrows;

        public Transform ArrowsPositions;
        public float FROM_ORIGIN = 0.01f;
        private int _unselectedArrowWidth;
        private int _unselectedArrowHeight;
        private float _unselectedArrowAlpha;
        
        /// <summary>
        /// Matches the name of each arrow's slot transform. With no match, every arrow shrinks.
        /// </summary>
        public void Select(string name)
        {
            foreach (var arrow in _arrows)
            {
                SetSelection(arrow, arrow.transform.parent.name == name);
            }
        }

        public void ToggleArrows(bool enabled)
        {
            _arrows.ForEach(s => s.gameObject.SetActive(enabled));
        }

        #region MonoBehaviour

        void Awake()
        {
            _arrows = new List<UISprite>(8);

            var arrowPrefab = Utils.Load(ARROW_RESOURCE_PATH);
            if (ArrowsPositions != null)
            {
                // Iterating a Transform walks its direct children.
                foreach (Transform p in ArrowsPositions)
                {
                    var go = Utils.Instantiate(arrowPrefab);
                    Utils.PlaceUnder(go, p);

                    var arrow = go.GetComponent<UISprite>();
                    _arrows.Add(arrow);
                }
            }
        }

        void OnDrawGizmos()
        {
            Gizmos.color = Color.yellow;

            if (ArrowsPositions != null)
            {
                foreach (Transform arrow in ArrowsPositions)
                {
                    var pos = arrow.position;
                    var angles = arrow.localRotation.eulerAngles;
                    DrawGizmoArrow(pos, angles.z);
                }
            }
        }
        
        #endregion

        private void SetSelection(UISprite arrow, bool selected)
        {
            // Animates from the current x scale to 0.9 when selected or 0.3 otherwise.
            // AddMissingComponent reuses the animator on later calls.
            NGUITools.AddMissingComponent<UIAnimationScaleAbsolute>(arrow.gameObject)
                .Setup(arrow.transform.localScale.x, selected ? 0.9f : 0.3f, 0, 0.5f, EasingType.CircularOut)
                .ForcePlay();
        }

        private void DrawGizmoArrow(Vector3 origin, float angle)
        {
            var from = origin;
            // Offsets the tip by FROM_ORIGIN along (sin, -cos) of the angle, which points down -y
            // at angle 0.
            from.x += FROM_ORIGIN * Mathf.Sin(angle * Mathf.Deg2Rad);
            from.y -= FROM_ORIGIN * Mathf.Cos(angle * Mathf.Deg2Rad);

            var p1 = from;
            // The two back corners are 0.14 away at ±30°. At angle 0, p1 is from + (0.07, -0.121)
            // and p2 is from + (-0.07, -0.121).
            p1.x += GIZMO_LINE_LENGTH * Mathf.Sin((angle + 30) * Mathf.Deg2Rad);
            p1.y -= GIZMO_LINE_LENGTH * Mathf.Cos((angle + 30) * Mathf.Deg2Rad);

            var p2 = from;
            p2.x += GIZMO_LINE_LENGTH * Mathf.Sin((angle - 30) * Mathf.Deg2Rad);
            p2.y -= GIZMO_LINE_LENGTH * Mathf.Cos((angle - 30) * Mathf.Deg2Rad);

            Gizmos.DrawLine(p1, from);
            Gizmos.DrawLine(p2, from);
            Gizmos.DrawLine(p1, p2);
        }
    }
}

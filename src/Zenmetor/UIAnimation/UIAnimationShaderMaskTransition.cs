using UnityEngine;

namespace Zenmetor.UIAnimation
{
	// Animates the mask cut-off of a full-screen transition texture (kept in value), projected
	// with textureProjection.
	public class UIAnimationShaderMaskTransition : UIAnimation
	{
		public Vector2 textureProjection = Vector2.one;
		public float value;

		protected override void Apply(float factor)
		{
			value = factor;
		}
	}
}

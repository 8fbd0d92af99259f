namespace Zenmetor.UIAnimation.Interpolators
{
	public enum EasingType
	{
		Linear,
		CircularIn,
		CircularOut,
		ExponentialOut,
		BounceInOut,
		BackIn
	}
}

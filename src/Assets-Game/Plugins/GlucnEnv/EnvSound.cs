using Zenmetor.SoundManager;

// Env's sound service: the maker's sound manager.
public static partial class Env
{
	public static SoundManager sound
	{
		get { return SoundManager.Instance; }
	}
}

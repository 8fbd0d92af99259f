namespace Zenmetor.SoundManager
{
	// A named sound effect; each Play starts a new one-shot of it.
	public interface ISoundEffect
	{
		void Play();
	}
}

using System;

namespace Zenmetor.SoundManager
{
	// A playing (or playable) instance of a sound effect; disposed when no longer needed.
	public interface ISoundEffectInstance : IDisposable
	{
		void Play();
		void Stop();
	}
}

namespace Zenmetor.SoundManager
{
	// The channels the sound system pauses and resumes as a group.
	public enum AudioType
	{
		Sound,
		MUSIC,
		MenusMusic
	}
}

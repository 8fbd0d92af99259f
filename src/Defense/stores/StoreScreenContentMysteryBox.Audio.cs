using Zenmetor.SoundManager;

namespace Zenmetor.ContractKiller3
{
	// The mystery box's opening sound, played when the spin stops on the won item.
	public partial class StoreScreenContentMysteryBox
	{
		private void PlayBoxOpenAudio(ISoundEffect boxSound)
		{
			boxSound.Play();
		}
	}
}

namespace Zenmetor.ContractKiller3
{
	// Turns the text id of a tutorial step into the shown text.
	public interface ITutorialLocalizer
	{
		string Localize(string text);
	}
}

namespace Zenmetor.ContractKiller3
{
	// States of the gameplay HUD that other parts react to (MessageHUDState).
	public enum HUDState
	{
		Default,
		Zoomed,
		PreFinalSecuenceDefault,
		PreFinalSecuenceScope,
		FinalSequence
	}
}

namespace Analytics
{
	public enum SINK_REASON
	{
		PVP_OPPONENT,
		IMPULSE_PURCHASE,
		CURRENCY_CONVERSION
	}
}

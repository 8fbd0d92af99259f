namespace Analytics
{
	public enum Screen
	{
		gameplay,
		pause
	}
}

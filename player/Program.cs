// The start: does the Unity player's part and no more.
public static class Program
{
	public static int Main(string[] args)
	{
		return 0;
	}
}

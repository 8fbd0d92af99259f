// Stand-in for GlucnABTesting (vendor's Android Java bridge tools): the push-notification server address, from the setting CK3_PN_URL (default none).
using System;

public class GlucnABTesting
{
	static readonly GlucnABTesting instance = new GlucnABTesting();

	public static GlucnABTesting Instance
	{
		get { return instance; }
	}

	public string PNUrl
	{
		get { return Environment.GetEnvironmentVariable("CK3_PN_URL") ?? string.Empty; }
	}
}

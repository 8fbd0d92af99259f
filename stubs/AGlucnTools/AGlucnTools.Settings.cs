// Stand-in for AGlucnTools.Settings (vendor's Android Java bridge tools): the distribution channel, from the setting CK3_CHANNEL (a GlucnChannelType name; default the own channel).
using System;

public static partial class AGlucnTools
{
	public static class Settings
	{
		public static GlucnChannelType GetChannel()
		{
			GlucnChannelType channel;
			string setting = Environment.GetEnvironmentVariable("CK3_CHANNEL");
			if (string.IsNullOrEmpty(setting) || !Enum.TryParse<GlucnChannelType>(setting, true, out channel))
			{
				channel = GlucnChannelType.Gc_OWN;
			}
			return channel;
		}
	}
}

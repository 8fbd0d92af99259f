// Stand-in for AGlucnTools (vendor's Android Java bridge tools): channel and enum helpers.
using System;

public static partial class AGlucnTools
{
	public static GlucnChannelType GetChannel()
	{
		return Settings.GetChannel();
	}

	public static T ParseGlucnEnum<T>(string value) where T : struct
	{
		T result;
		if (value != null && Enum.TryParse<T>(value.Trim(), true, out result))
		{
			return result;
		}
		return default(T);
	}
}

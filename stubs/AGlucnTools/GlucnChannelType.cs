// Stand-in for GlucnChannelType (vendor's Android Java bridge tools): the distribution channels.
public enum GlucnChannelType
{
	Gc_OWN,
	Gc_Telecom,
	Gc_Unicom,
	Gc_TencentMobileGames,
	Gc_AnZhi,
	Gc_Number1Store,
	kCM,
	kCM2,
	kCT,
	kCU,
	Google
}

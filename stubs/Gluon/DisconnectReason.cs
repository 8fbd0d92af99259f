// Stand-in for zenmetor.Gluon.DisconnectReason (vendor's Gluon server SDK): never reported here (no connection is ever made).
namespace zenmetor.Gluon
{
	public enum DisconnectReason
	{
	}
}

// Stand-in for zenmetor.Gluon.Endpoint (vendor's Gluon server SDK): the server environments.
namespace zenmetor.Gluon
{
	public enum Endpoint
	{
		LOCAL,
		PROD,
		PROD2,
		TEST,
		TEST3,
		DEV
	}
}

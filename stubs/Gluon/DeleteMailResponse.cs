// Stand-in for zenmetor.Gluon.DeleteMailResponse (vendor's Gluon server SDK): the server's acknowledgement.
namespace zenmetor.Gluon
{
	public class DeleteMailResponse
	{
	}
}

// Stand-in for zenmetor.Gluon.MarkMailAsReadResponse (vendor's Gluon server SDK): the server's acknowledgement.
namespace zenmetor.Gluon
{
	public class MarkMailAsReadResponse
	{
	}
}

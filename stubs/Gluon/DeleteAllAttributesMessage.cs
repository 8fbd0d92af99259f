// Stand-in for zenmetor.Gluon.DeleteAllAttributesMessage (vendor's Gluon server SDK): the request's outcome.
namespace zenmetor.Gluon
{
	public class DeleteAllAttributesMessage : Message
	{
	}
}

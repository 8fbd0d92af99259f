// Imported by ModalDialogsParentWithBlur without using any of its types.
namespace zenmetor.UI
{
}

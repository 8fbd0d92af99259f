namespace zenmetor.UI
{
	// How much the scene behind the UI is blurred (see ModalDialogsParentWithBlur).
	public enum BlurLevel
	{
		NO_BLUR,
		FULL_BLUR
	}
}

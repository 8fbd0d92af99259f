// Stand-in for NGUI's UISlider (Tasharen NGUI): a progress bar that could be dragged.
public class UISlider : UIProgressBar
{
}

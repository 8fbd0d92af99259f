// Stand-in for NGUI's UIScrollBar (Tasharen NGUI): the slider a scroll view reports its position to.
public class UIScrollBar : UISlider
{
}

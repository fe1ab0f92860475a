// Stand-in for NGUI's UIScrollBar (NGUI stand-in).
public class UIScrollBar : UIProgressBar
{
}

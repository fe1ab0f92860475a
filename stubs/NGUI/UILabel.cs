// Stand-in for NGUI's UILabel (NGUI stand-in): holds its text and font size.
public class UILabel : UIWidget
{
	public string text = "";
	public int fontSize = 16;
}

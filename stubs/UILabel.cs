// Stand-in for NGUI's UILabel: its text.
public class UILabel : UIWidget
{
	public string text = string.Empty;
}

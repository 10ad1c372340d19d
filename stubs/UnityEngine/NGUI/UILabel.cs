// Stand-in for NGUI's UILabel (not NGUI): a text widget; a label without a font gets a default one.
using UnityEngine;

public class UILabel : UIWidget
{
	public string text = string.Empty;
	public int lineWidth;
	UIFont mFont;

	public UIFont font
	{
		get { return mFont ?? (mFont = new UIFont()); }
		set { mFont = value; }
	}

	// NGUI scales a label by its font size.
	public override void MakePixelPerfect()
	{
		transform.localScale = new Vector3(font.size, font.size, 1f);
		base.MakePixelPerfect();
	}
}

// Stand-in for NGUI's UISprite (not NGUI): a sprite of an atlas, by name.
public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;
}

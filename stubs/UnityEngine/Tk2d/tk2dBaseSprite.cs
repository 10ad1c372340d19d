// Stand-in for 2D Toolkit's tk2dBaseSprite (not 2D Toolkit): only its Anchor enum (where a sprite's origin sits).
public class tk2dBaseSprite
{
	public enum Anchor { MiddleCenter }
}

// Stand-in for 2D Toolkit's tk2dSpriteFromTexture (not 2D Toolkit): shows a texture as a sprite on the object's renderer.
using UnityEngine;

public class tk2dSpriteFromTexture : MonoBehaviour
{
	public Texture texture;

	public void Create(tk2dSpriteCollectionSize spriteCollectionSize, Texture texture, tk2dBaseSprite.Anchor anchor)
	{
		this.texture = texture;
		gameObject.renderer.material.mainTexture = texture;
	}

	public void Clear()
	{
		texture = null;
		gameObject.renderer.material.mainTexture = null;
	}
}

// Stand-in for 2D Toolkit's tk2dSpriteFromTexture (not 2D Toolkit): shows a texture as a sprite on the object's renderer.
using UnityEngine;

public class tk2dSpriteFromTexture : MonoBehaviour
{
	public Texture texture;
	public tk2dSpriteCollectionSize spriteCollectionSize = new tk2dSpriteCollectionSize();
	public tk2dBaseSprite.Anchor anchor = tk2dBaseSprite.Anchor.MiddleCenter;

	public void Create(tk2dSpriteCollectionSize spriteCollectionSize, Texture texture, tk2dBaseSprite.Anchor anchor)
	{
		this.spriteCollectionSize = spriteCollectionSize;
		this.texture = texture;
		this.anchor = anchor;
		gameObject.renderer.material.mainTexture = texture;
	}

	public void Clear()
	{
		texture = null;
		gameObject.renderer.material.mainTexture = null;
	}
}

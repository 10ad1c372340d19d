// Stand-in for NGUI's UITexture (not NGUI): shows a texture through the object's renderer material.
using UnityEngine;

public class UITexture : UIWidget
{
	public Material material { get { return gameObject.renderer.material; } }

	public Texture mainTexture
	{
		get { return material.mainTexture; }
		set { material.mainTexture = value; }
	}

	// NGUI sizes a texture widget to the texture's pixels.
	public override void MakePixelPerfect()
	{
		Texture tex = mainTexture;
		if (tex != null) transform.localScale = new Vector3(tex.width, tex.height, 1f);
		base.MakePixelPerfect();
	}
}

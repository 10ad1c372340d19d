// Stand-in for the TextureHelper utility (not the vendor's code): rotates a texture about its centre
// into a new texture of the same size (positive degrees turn it clockwise as seen); uncovered pixels are clear.
using System;
using UnityEngine;

public static class TextureHelper
{
	public static Texture2D RotateTexture(Texture2D tex, float degrees)
	{
		int w = tex.width, h = tex.height;
		double rad = degrees * Math.PI / 180, cos = Math.Cos(rad), sin = Math.Sin(rad);
		double cx = (w - 1) / 2.0, cy = (h - 1) / 2.0;
		Color32[] px = tex.GetPixels32(), o = new Color32[px.Length];
		for (int y = 0; y < h; y++)
			for (int x = 0; x < w; x++)
			{
				double dx = x - cx, dy = y - cy;
				int sx = (int)Math.Round(cx + dx * cos - dy * sin), sy = (int)Math.Round(cy + dx * sin + dy * cos);
				o[y * w + x] = sx >= 0 && sx < w && sy >= 0 && sy < h ? px[sy * w + sx] : new Color32(0, 0, 0, 0);
			}
		Texture2D t = new Texture2D(w, h, TextureFormat.RGBA32, false);
		t.SetPixels32(o);
		t.Apply();
		return t;
	}
}

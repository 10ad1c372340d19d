// Stand-in for the ImageProcess filter plug-in (not the vendor's code): each filter returns a NEW
// Texture2D of the input's size computed from its pixels; the input is left unchanged.
using System;
using UnityEngine;

public static class ImageProcess
{
	private delegate void PixelOp(ref float r, ref float g, ref float b);   // channels in 0..255

	private static readonly System.Random rnd = new System.Random();

	private static byte B(double v) { return (byte)(v < 0 ? 0 : v > 255 ? 255 : v + 0.5); }

	private static Texture2D Make(Texture2D src, Color32[] px)
	{
		Texture2D t = new Texture2D(src.width, src.height, TextureFormat.RGBA32, false);
		t.SetPixels32(px);
		t.Apply();
		return t;
	}

	private static Texture2D Map(Texture2D src, PixelOp op)
	{
		Color32[] px = src.GetPixels32(), o = new Color32[px.Length];
		for (int i = 0; i < px.Length; i++)
		{
			float r = px[i].r, g = px[i].g, b = px[i].b;
			op(ref r, ref g, ref b);
			o[i] = new Color32(B(r), B(g), B(b), px[i].a);
		}
		return Make(src, o);
	}

	private static float Lum(float r, float g, float b) { return 0.299f * r + 0.587f * g + 0.114f * b; }

	// convolution with a kw-wide kernel (row-major, top row = upper neighbours), edges clamped; out = sum / div + offset
	private static Color32[] Convolve(Color32[] px, int w, int h, float[] k, int kw, float div, float offset)
	{
		int rx = kw / 2, ry = k.Length / kw / 2;
		Color32[] o = new Color32[px.Length];
		for (int y = 0; y < h; y++)
			for (int x = 0; x < w; x++)
			{
				float r = 0, g = 0, b = 0;
				for (int j = -ry; j <= ry; j++)
					for (int i = -rx; i <= rx; i++)
					{
						Color32 c = px[Math.Clamp(y - j, 0, h - 1) * w + Math.Clamp(x + i, 0, w - 1)];
						float f = k[(j + ry) * kw + i + rx];
						r += c.r * f; g += c.g * f; b += c.b * f;
					}
				o[y * w + x] = new Color32(B(r / div + offset), B(g / div + offset), B(b / div + offset), px[y * w + x].a);
			}
		return o;
	}

	private static Texture2D Convolve(Texture2D src, float[] k, float div, float offset)
	{
		return Make(src, Convolve(src.GetPixels32(), src.width, src.height, k, 3, div, offset));
	}

	public static Texture2D SetContrast(Texture2D tex, float contrast)
	{
		float f = 1f + contrast;
		return Map(tex, (ref float r, ref float g, ref float b) => { r = (r - 127.5f) * f + 127.5f; g = (g - 127.5f) * f + 127.5f; b = (b - 127.5f) * f + 127.5f; });
	}

	public static Texture2D SetBrightness(Texture2D tex, float brightness)
	{
		float d = brightness * 255f;
		return Map(tex, (ref float r, ref float g, ref float b) => { r += d; g += d; b += d; });
	}

	// tint by (red, green, blue): the grey level, or with tintOriginal each original channel
	public static Texture2D SetColorize(Texture2D tex, float red, float green, float blue, bool tintOriginal)
	{
		return Map(tex, (ref float r, ref float g, ref float b) =>
		{
			if (!tintOriginal) r = g = b = Lum(r, g, b);
			r *= red; g *= green; b *= blue;
		});
	}

	public static Texture2D SetDecreaseColourDepth(Texture2D tex, float step)
	{
		return Map(tex, (ref float r, ref float g, ref float b) =>
		{
			r = (float)Math.Floor(r / step) * step + step / 2; g = (float)Math.Floor(g / step) * step + step / 2; b = (float)Math.Floor(b / step) * step + step / 2;
		});
	}

	public static Texture2D SetGrayscale(Texture2D tex)
	{
		return Map(tex, (ref float r, ref float g, ref float b) => { r = g = b = Lum(r, g, b); });
	}

	public static Texture2D SetNegative(Texture2D tex)
	{
		return Map(tex, (ref float r, ref float g, ref float b) => { r = 255 - r; g = 255 - g; b = 255 - b; });
	}

	public static Texture2D SetNoise(Texture2D tex, float amount)
	{
		return Map(tex, (ref float r, ref float g, ref float b) =>
		{
			r += (float)(rnd.NextDouble() * 2 - 1) * amount; g += (float)(rnd.NextDouble() * 2 - 1) * amount; b += (float)(rnd.NextDouble() * 2 - 1) * amount;
		});
	}

	// salt and pepper: 5% of the pixels turn black or white
	public static Texture2D SetNoise2(Texture2D tex)
	{
		return Map(tex, (ref float r, ref float g, ref float b) =>
		{
			double p = rnd.NextDouble();
			if (p < 0.05) r = g = b = p < 0.025 ? 0 : 255;
		});
	}

	public static Texture2D SetSepia(Texture2D tex)
	{
		return Map(tex, (ref float r, ref float g, ref float b) =>
		{
			float r0 = r, g0 = g, b0 = b;
			r = 0.393f * r0 + 0.769f * g0 + 0.189f * b0; g = 0.349f * r0 + 0.686f * g0 + 0.168f * b0; b = 0.272f * r0 + 0.534f * g0 + 0.131f * b0;
		});
	}

	public static Texture2D SetOnlyRed(Texture2D tex) { return Map(tex, (ref float r, ref float g, ref float b) => { g = b = 0; }); }

	public static Texture2D SetOnlyGreen(Texture2D tex) { return Map(tex, (ref float r, ref float g, ref float b) => { r = b = 0; }); }

	public static Texture2D SetOnlyBlue(Texture2D tex) { return Map(tex, (ref float r, ref float g, ref float b) => { r = g = 0; }); }

	public static Texture2D SetRotateChannels(Texture2D tex)
	{
		return Map(tex, (ref float r, ref float g, ref float b) => { float t = r; r = g; g = b; b = t; });
	}

	public static Texture2D SetTreshold(Texture2D tex, int threshold)
	{
		return Map(tex, (ref float r, ref float g, ref float b) => { r = g = b = Lum(r, g, b) >= threshold ? 255 : 0; });
	}

	public static Texture2D SetGamma(Texture2D tex, double red, double green, double blue)
	{
		return Map(tex, (ref float r, ref float g, ref float b) =>
		{
			r = (float)(255 * Math.Pow(r / 255, 1 / red)); g = (float)(255 * Math.Pow(g / 255, 1 / green)); b = (float)(255 * Math.Pow(b / 255, 1 / blue));
		});
	}

	// mean of the 3x3 neighbourhood
	public static Texture2D SetBoxBlur(Texture2D tex) { return SetBlur(tex, 1); }

	// the 3x3 mean applied 'passes' times
	public static Texture2D SetBlur(Texture2D tex, int passes)
	{
		float[] k = { 1, 1, 1, 1, 1, 1, 1, 1, 1 };
		Color32[] px = tex.GetPixels32();
		for (int i = 0; i < passes; i++) px = Convolve(px, tex.width, tex.height, k, 3, 9, 0);
		return Make(tex, px);
	}

	// Gaussian reaching 'radius' pixels (sigma = radius / 3): a row pass, then a column pass
	public static Texture2D SetGaussianBlur(Texture2D tex, float radius)
	{
		int n = Math.Max(1, (int)Math.Ceiling(radius));
		double s = Math.Max(radius / 3.0, 0.5);
		float[] k = new float[2 * n + 1];
		float sum = 0;
		for (int i = -n; i <= n; i++) sum += k[i + n] = (float)Math.Exp(-i * i / (2 * s * s));
		Color32[] px = Convolve(tex.GetPixels32(), tex.width, tex.height, k, k.Length, sum, 0);
		return Make(tex, Convolve(px, tex.width, tex.height, k, 1, sum, 0));
	}

	// centre weight (> 8): a smaller weight sharpens more
	public static Texture2D SetSharpen(Texture2D tex, float weight)
	{
		return Convolve(tex, new float[] { 0, -2, 0, -2, weight, -2, 0, -2, 0 }, weight - 8, 0);
	}

	public static Texture2D SetEdgeDetection(Texture2D tex)
	{
		return Convolve(tex, new float[] { -1, -1, -1, -1, 8, -1, -1, -1, -1 }, 1, 0);
	}

	public static Texture2D SetEdgeEnhance(Texture2D tex)
	{
		return Convolve(tex, new float[] { -1, -1, -1, -1, 10, -1, -1, -1, -1 }, 2, 0);
	}

	public static Texture2D SetEmboss(Texture2D tex)
	{
		return Convolve(tex, new float[] { -1, 0, -1, 0, 4, 0, -1, 0, -1 }, 1, 127);
	}

	public static Texture2D SetEmboss2(Texture2D tex)
	{
		return Convolve(tex, new float[] { -2, -1, 0, -1, 1, 1, 0, 1, 2 }, 1, 0);
	}

	public static Texture2D SetPixelate(Texture2D tex, int size)
	{
		int w = tex.width, h = tex.height;
		Color32[] px = tex.GetPixels32(), o = new Color32[px.Length];
		for (int by = 0; by < h; by += size)
			for (int bx = 0; bx < w; bx += size)
			{
				int x1 = Math.Min(w, bx + size), y1 = Math.Min(h, by + size), n = (x1 - bx) * (y1 - by);
				float r = 0, g = 0, b = 0, a = 0;
				for (int y = by; y < y1; y++)
					for (int x = bx; x < x1; x++) { Color32 c = px[y * w + x]; r += c.r; g += c.g; b += c.b; a += c.a; }
				Color32 m = new Color32(B(r / n), B(g / n), B(b / n), B(a / n));
				for (int y = by; y < y1; y++)
					for (int x = bx; x < x1; x++) o[y * w + x] = m;
			}
		return Make(tex, o);
	}

	public static Texture2D SetFlip(Texture2D tex, bool horizontal, bool vertical)
	{
		int w = tex.width, h = tex.height;
		Color32[] px = tex.GetPixels32(), o = new Color32[px.Length];
		for (int y = 0; y < h; y++)
			for (int x = 0; x < w; x++)
				o[y * w + x] = px[(vertical ? h - 1 - y : y) * w + (horizontal ? w - 1 - x : x)];
		return Make(tex, o);
	}
}

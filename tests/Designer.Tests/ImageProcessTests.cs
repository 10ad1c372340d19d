/*
 * Checks ImageProcess filters two ways: through the demo scene, where each GUI button must put a
 * new, same-sized, changed texture on the cube while the source stays as it was, and directly on
 * tiny textures whose expected pixels are worked out by hand. Tex fills pixels in GetPixels32
 * order, bottom row first, and At reads that same index back.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ImageProcessTests
{
	/// <summary>
	/// Each label is sent as a "gui" command, so it must match the demo's button text.
	/// </summary>
	static readonly string[] Buttons = { "Contrast", "Mean", "Colorize", "Blur", "Decrease Colour Depth", "Edge Detection", "Edge Enhance", "Emboss",
		"Emboss 2", "Flip", "Gaussian Blur", "Grayscale", "Negative", "Noise", "Noise 2", "Pixelate", "Sepia", "Sharpen", "Red", "Green", "Blue",
		"Rotate Channels", "Treshold", "Gamma", "Brightness" };

	static Texture2D Tex(int w, int h, params Color32[] px)
	{
		var t = new Texture2D(w, h, TextureFormat.RGBA32, false);
		t.SetPixels32(px);
		return t;
	}

	/// <summary>
	/// y * width + x is the row-major index GetPixels32 uses, row 0 being the bottom.
	/// </summary>
	static Color32 At(Texture2D t, int x, int y) { return t.GetPixels32()[y * t.width + x]; }

	[Fact]
	public void EachDemoButtonPutsItsFilteredCopyOfThePictureOnTheCube()
	{
		using (var game = new Game("ImageProcessDemo", server: false))
		{
			var cube = game.Find("Cube");
			var tex = game.Find("Example").GetComponent<Example>().tex;
			var before = tex.GetPixels32();
			// The picture must have many colours, so a filter that changes nothing still fails the
			// SequenceEqual check below.
			Assert.True(before.Distinct().Count() > 100);
			foreach (string b in Buttons)
			{
				var shown = cube.renderer.material.mainTexture;
				game.Run("gui " + b);
				var t = cube.renderer.material.mainTexture as Texture2D;
				// Each press must show a new texture object, not the one already on the cube.
				Assert.NotSame(shown, t);
				Assert.True(t.width == tex.width && t.height == tex.height, b);
				Assert.False(t.GetPixels32().SequenceEqual(before), b);
			}
			// After all filters the source texture is still unchanged.
			Assert.Equal(before, tex.GetPixels32());
			game.Run("gui Negative");
			var neg = (Texture2D)cube.renderer.material.mainTexture;
			Color32 o = before[5000], n = neg.GetPixels32()[5000];
			// Negative inverts r, g and b and keeps alpha.
			Assert.Equal(new Color32((byte)(255 - o.r), (byte)(255 - o.g), (byte)(255 - o.b), o.a), n);
		}
	}

	[Fact]
	public void PointFiltersMapEachPixelByItsRuleAndKeepAlpha()
	{
		var tex = Tex(2, 1, new Color32(200, 100, 50, 128), new Color32(250, 240, 200, 255));
		var src = tex.GetPixels32();
		void Is(Texture2D t, Color32 a, Color32 b) { Assert.Equal(new[] { a, b }, t.GetPixels32()); }
		// Grayscale matches 0.299r + 0.587g + 0.114b: 59.8 + 58.7 + 5.7 = 124.2 gives 124, and the
		// second pixel gives 238.4, so 238.
		Is(ImageProcess.SetGrayscale(tex), new Color32(124, 124, 124, 128), new Color32(238, 238, 238, 255));
		Is(ImageProcess.SetNegative(tex), new Color32(55, 155, 205, 128), new Color32(5, 15, 55, 255));
		// The first pixel falls below 200 and turns black, the second lies above and turns white;
		// alpha is kept.
		Is(ImageProcess.SetTreshold(tex, 200), new Color32(0, 0, 0, 128), new Color32(255, 255, 255, 255));
		// 0.2 * 255 = 51 is added to each channel and clamped: 200 + 51 = 251, 250 + 51 = 255.
		Is(ImageProcess.SetBrightness(tex, 0.2f), new Color32(251, 151, 101, 128), new Color32(255, 255, 251, 255));
		Is(ImageProcess.SetOnlyRed(tex), new Color32(200, 0, 0, 128), new Color32(250, 0, 0, 255));
		Is(ImageProcess.SetOnlyGreen(tex), new Color32(0, 100, 0, 128), new Color32(0, 240, 0, 255));
		Is(ImageProcess.SetOnlyBlue(tex), new Color32(0, 0, 50, 128), new Color32(0, 0, 200, 255));
		// Channels rotate as (r,g,b) to (g,b,r).
		Is(ImageProcess.SetRotateChannels(tex), new Color32(100, 50, 200, 128), new Color32(240, 200, 250, 255));
		// None of the filters alter their input texture.
		Assert.Equal(src, tex.GetPixels32());
	}

	[Fact]
	public void FlipMirrorsEachAxisAndPixelateFillsBlocksWithTheirMean()
	{
		var tex = Tex(3, 2, Enumerable.Range(0, 6).Select(i => new Color32((byte)(i * 10), 0, 0, 255)).ToArray());
		byte R(Texture2D t, int x, int y) { return At(t, x, y).r; }
		var h = ImageProcess.SetFlip(tex, true, false);
		var v = ImageProcess.SetFlip(tex, false, true);
		var hv = ImageProcess.SetFlip(tex, true, true);
		for (int y = 0; y < 2; y++)
			for (int x = 0; x < 3; x++)
			{
				// Horizontal flip reads x from 2 - x, vertical reads y from 1 - y, both flip both.
				Assert.Equal(R(tex, 2 - x, y), R(h, x, y));
				Assert.Equal(R(tex, x, 1 - y), R(v, x, y));
				Assert.Equal(R(tex, 2 - x, 1 - y), R(hv, x, y));
			}

		var row = Tex(12, 2, Enumerable.Range(0, 24).Select(i => new Color32((byte)(i % 12 * 10), 0, 0, 255)).ToArray());
		// Rows hold r = x * 10; blocks of 10 give x 0..9 the mean 45 and the leftover x 10..11 the
		// mean (100 + 110) / 2 = 105.
		var p = ImageProcess.SetPixelate(row, 10);
		for (int y = 0; y < 2; y++)
			for (int x = 0; x < 12; x++) Assert.Equal(x < 10 ? 45 : 105, R(p, x, y));
	}

	[Fact]
	public void BlursSpreadASingleBrightPixelEvenlyAndOnlyAsFarAsTheirReach()
	{
		// Index 40 of the 9x9 image is its centre (4,4).
		var tex = Tex(9, 9, Enumerable.Range(0, 81).Select(i => i == 40 ? new Color32(255, 255, 255, 255) : new Color32(0, 0, 0, 255)).ToArray());
		var box = ImageProcess.SetBoxBlur(tex);
		for (int y = 2; y <= 6; y++)
			for (int x = 2; x <= 6; x++) Assert.Equal(x >= 3 && x <= 5 && y >= 3 && y <= 5 ? 28 : 0, At(box, x, y).r);

		var blur = ImageProcess.SetBlur(tex, 4);
		// SetBlur with 4 reaches further than the box blur, so its centre is dimmer than 28 and x
		// 6 gets some light.
		Assert.True(At(blur, 4, 4).r < 28 && At(blur, 6, 4).r > 0);

		var g = ImageProcess.SetGaussianBlur(tex, 3f);
		int[] d = Enumerable.Range(0, 5).Select(i => (int)At(g, 4 + i, 4).r).ToArray();
		// Along the row the Gaussian falls off steadily from the centre and is zero four pixels
		// away.
		Assert.True(d[0] < 255 && d[0] > d[1] && d[1] > d[2] && d[2] > 0 && d[4] == 0, string.Join(",", d));
		// The Gaussian spread is the same in every direction and on both diagonals.
		Assert.True(At(g, 4, 2).r == d[2] && At(g, 2, 4).r == d[2] && At(g, 4, 6).r == d[2] && At(g, 6, 6).r == At(g, 2, 2).r);
		Assert.Equal(255, At(g, 4, 4).a);
	}
}

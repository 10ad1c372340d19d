// Stand-in for the ScaleUnityTexture helper (not the vendor's code): Lanczos (a = 3) resampling of a
// Color32 pixel array, separable (horizontal pass, then vertical), widened kernel when shrinking.
using System;
using UnityEngine;

public static class ScaleUnityTexture
{
	private const int A = 3;

	private static double Lanczos(double x)
	{
		if (x == 0) return 1;
		if (x <= -A || x >= A) return 0;
		double px = Math.PI * x;
		return A * Math.Sin(px) * Math.Sin(px / A) / (px * px);
	}

	// one pass along an axis: n source samples -> m target samples; src/dst hold 'count' lines of 4 channels
	private static float[] Pass(float[] src, int n, int m, int count, int srcStride, int srcStep, int dstStride, int dstStep)
	{
		float[] dst = new float[m * count * 4];
		double scale = (double)n / m, support = Math.Max(1.0, scale);
		double[] wts = new double[(int)Math.Ceiling(A * support) * 2 + 2];
		for (int j = 0; j < m; j++)
		{
			double centre = (j + 0.5) * scale - 0.5;
			int first = (int)Math.Ceiling(centre - A * support), last = (int)Math.Floor(centre + A * support);
			double sum = 0;
			for (int i = first; i <= last; i++) sum += wts[i - first] = Lanczos((i - centre) / support);
			for (int line = 0; line < count; line++)
			{
				double r = 0, g = 0, b = 0, a = 0;
				for (int i = first; i <= last; i++)
				{
					int s = line * srcStride + Math.Clamp(i, 0, n - 1) * srcStep;
					double wt = wts[i - first];
					r += src[s] * wt; g += src[s + 1] * wt; b += src[s + 2] * wt; a += src[s + 3] * wt;
				}
				int d = line * dstStride + j * dstStep;
				dst[d] = (float)(r / sum); dst[d + 1] = (float)(g / sum); dst[d + 2] = (float)(b / sum); dst[d + 3] = (float)(a / sum);
			}
		}
		return dst;
	}

	private static byte B(float v) { return (byte)(v < 0 ? 0 : v > 255 ? 255 : Math.Round(v)); }

	public static Color32[] ScaleLanczos(Color32[] src, int srcWidth, int dstWidth, int dstHeight)
	{
		int srcHeight = src.Length / srcWidth;
		float[] f = new float[srcWidth * srcHeight * 4];
		for (int i = 0; i < srcWidth * srcHeight; i++)
		{
			f[i * 4] = src[i].r; f[i * 4 + 1] = src[i].g; f[i * 4 + 2] = src[i].b; f[i * 4 + 3] = src[i].a;
		}
		// rows: srcWidth -> dstWidth (srcHeight lines), then columns: srcHeight -> dstHeight (dstWidth lines)
		float[] rows = Pass(f, srcWidth, dstWidth, srcHeight, srcWidth * 4, 4, dstWidth * 4, 4);
		float[] cols = Pass(rows, srcHeight, dstHeight, dstWidth, 4, dstWidth * 4, 4, dstWidth * 4);
		Color32[] o = new Color32[dstWidth * dstHeight];
		for (int i = 0; i < o.Length; i++)
			o[i] = new Color32(B(cols[i * 4]), B(cols[i * 4 + 1]), B(cols[i * 4 + 2]), B(cols[i * 4 + 3]));
		return o;
	}
}

// Stand-in for NGUI's UIFont (not NGUI): a bitmap font of fixed metrics (narrow glyphs half as wide as the size, wide ones as wide).
using UnityEngine;

public class UIFont
{
	public int size = 32;

	// Size of the printed text relative to the font size (multiply by size for pixels).
	public Vector2 CalculatePrintedSize(string text)
	{
		float width = 0f, line = 0f;
		int lines = 1;
		foreach (char c in text ?? string.Empty)
		{
			if (c == '\n') { lines++; line = 0f; continue; }
			line += c < 0x1100 ? 0.5f : 1f;
			if (line > width) width = line;
		}
		return new Vector2(width, lines);
	}
}

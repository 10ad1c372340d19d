// Stand-in for NGUI's UIInput (not NGUI): an editable text; typed text arrives by the OnInput message, up to maxChars.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public string text = string.Empty;
	public int maxChars;
	public bool selected;

	// Typed characters ('\b' erases one), as NGUI's UICamera sends them.
	void OnInput(string input)
	{
		foreach (char c in input)
		{
			if (c == '\b') { if (text.Length > 0) text = text.Substring(0, text.Length - 1); }
			else if (maxChars <= 0 || text.Length < maxChars) text += c;
		}
	}
}

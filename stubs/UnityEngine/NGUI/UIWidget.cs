// Stand-in for NGUI's UIWidget (not NGUI): base of sprites, labels and textures (colour, depth, pixel snapping).
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int depth;

	// Snaps the widget to whole pixels, as NGUI does.
	public virtual void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(Round(p.x), Round(p.y), p.z);
	}

	protected static float Round(float v) { return (float)System.Math.Round(v); }
}

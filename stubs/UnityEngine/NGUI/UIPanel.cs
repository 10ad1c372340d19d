// Stand-in for NGUI's UIPanel (not NGUI): groups widgets and clips them to clipRange (x, y, width, height); nothing is drawn here.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public Vector4 clipRange;

	// NGUI rebuilds its draw calls; the stand-in has no renderer, so there is nothing to rebuild.
	public void Refresh() { }
}

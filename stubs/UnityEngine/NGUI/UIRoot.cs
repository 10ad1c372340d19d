// Stand-in for NGUI's UIRoot (not NGUI): holds the virtual screen height the UI is laid out for.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
}

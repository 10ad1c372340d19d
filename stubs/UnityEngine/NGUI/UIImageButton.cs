// Stand-in for NGUI's UIImageButton (not NGUI): a button that can be switched off; a switched-off button takes no clicks.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
	public bool isEnabled = true;
}

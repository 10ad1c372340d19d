// Stand-in for NGUI's UICheckbox (not NGUI): a click toggles isChecked (before the object's UIButtonMessage sends its message).
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	public bool isChecked;

	// With an enabled UIButtonMessage on the object, that one toggles it and then sends.
	void OnClick()
	{
		UIButtonMessage message = UIButtonMessage.Find<UIButtonMessage>(gameObject);
		if (message == null || !message.enabled) isChecked = !isChecked;
	}
}

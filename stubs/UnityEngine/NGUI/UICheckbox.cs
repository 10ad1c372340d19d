// Stand-in for NGUI's UICheckbox (not NGUI): a click toggles isChecked (before the object's UIButtonMessage sends its message).
// Checkboxes with the same radioButtonRoot form a radio group: checking one unchecks the others; unchecking the
// checked one is refused unless optionCanBeNone.
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	public Transform radioButtonRoot;
	public bool optionCanBeNone;
	bool mChecked;

	public bool isChecked
	{
		get { return mChecked; }
		set
		{
			if (radioButtonRoot != null && !value && !optionCanBeNone) return;
			if (radioButtonRoot != null && value) Uncheck(radioButtonRoot);
			mChecked = value;
		}
	}

	void Uncheck(Transform t)
	{
		foreach (UICheckbox box in t.GetComponents<UICheckbox>())
			if (box.radioButtonRoot == radioButtonRoot) box.mChecked = false;
		for (int i = 0; i < t.childCount; i++) Uncheck(t.GetChild(i));
	}

	// With an enabled UIButtonMessage on the object, that one toggles it and then sends.
	void OnClick()
	{
		UIButtonMessage message = UIButtonMessage.Find<UIButtonMessage>(gameObject);
		if (message == null || !message.enabled) isChecked = !isChecked;
	}
}

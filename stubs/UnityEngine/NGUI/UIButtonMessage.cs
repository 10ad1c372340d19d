// Stand-in for NGUI's UIButtonMessage (not NGUI): on a click sends functionName(its own GameObject) to target.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick()
	{
		UIImageButton button = Find<UIImageButton>(gameObject);
		if (!enabled || (button != null && !button.isEnabled)) return;
		UICheckbox box = Find<UICheckbox>(gameObject);
		if (box != null) box.isChecked = !box.isChecked;
		if (!string.IsNullOrEmpty(functionName)) (target != null ? target : gameObject).SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}

	// The component if the object has one (without adding it).
	internal static T Find<T>(GameObject go) where T : Component
	{
		T[] all = go.GetComponents<T>();
		return all.Length > 0 ? all[0] : null;
	}
}

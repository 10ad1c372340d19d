// Stand-in for NGUI's UISlider (not NGUI): a 0..1 value; a change is sent as functionName(value) to eventReceiver.
using UnityEngine;

public class UISlider : MonoBehaviour
{
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";
	public bool thumbPressed;
	float mValue = 1f;

	public float sliderValue
	{
		get { return mValue; }
		set
		{
			float v = value < 0f ? 0f : value > 1f ? 1f : value;
			if (v == mValue) return;
			mValue = v;
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName)) eventReceiver.SendMessage(functionName, mValue, SendMessageOptions.DontRequireReceiver);
		}
	}

	// NGUI tells the slider when its thumb is pressed or let go.
	void OnPress(bool pressed) { thumbPressed = pressed; }

	// In place of NGUI's touch dispatch: a touch that begins on the slider's BoxCollider holds it and sets the value
	// from where the touch lies along the collider's width, until it is let go.
	void Update()
	{
		BoxCollider[] box = GetComponents<BoxCollider>();
		RaycastHit hit;
		if (box.Length == 0) return;
		if (Input.GetMouseButtonDown(0) && box[0].Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, float.MaxValue)) OnPress(true);
		if (!thumbPressed) return;
		if (!Input.GetMouseButton(0)) { OnPress(false); return; }
		float w = box[0].size.x * transform.lossyScale.x;
		sliderValue = (Camera.main.ScreenToWorldPoint(Input.mousePosition).x - transform.TransformPoint(box[0].center).x) / w + 0.5f;
	}
}

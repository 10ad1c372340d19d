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
}

// Stand-in for NGUI's UITweener (not NGUI): plays a tween once over duration, then sends callWhenFinished to eventReceiver.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
	public Method method = Method.Linear;
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;
	float factor;

	public void Reset()
	{
		factor = 0f;
		Sample(0f);
	}

	void Update()
	{
		factor = duration > 0f ? factor + Time.deltaTime / duration : 1f;
		if (factor < 1f) { Sample(factor); return; }
		factor = 1f;
		Sample(1f);
		enabled = false;
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished)) eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
	}

	void Sample(float f)
	{
		double h = System.Math.PI / 2;
		switch (method)
		{
			case Method.EaseIn: f = (float)(1 - System.Math.Cos(f * h)); break;
			case Method.EaseOut: f = (float)System.Math.Sin(f * h); break;
			case Method.EaseInOut: f = (float)((1 - System.Math.Cos(f * 2 * h)) / 2); break;
		}
		OnUpdate(f);
	}

	// Applies the tween at eased progress f (0 = from, 1 = to).
	protected abstract void OnUpdate(float f);
}

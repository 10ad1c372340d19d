// Stand-in for NGUI's TweenPosition (not NGUI): moves localPosition from -> to.
using UnityEngine;

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float f) { transform.localPosition = from + (to - from) * f; }
}

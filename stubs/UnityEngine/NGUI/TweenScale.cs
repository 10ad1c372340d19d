// Stand-in for NGUI's TweenScale (not NGUI): scales localScale from -> to.
using UnityEngine;

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float f) { transform.localScale = from + (to - from) * f; }
}

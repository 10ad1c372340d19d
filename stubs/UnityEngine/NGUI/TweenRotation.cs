// Stand-in for NGUI's TweenRotation (not NGUI): turns localRotation between the Euler angles from -> to.
using UnityEngine;

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float f) { transform.localRotation = Quaternion.Euler(from + (to - from) * f); }
}

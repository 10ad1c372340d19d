// Stand-in for NGUI's UIDraggablePanel (not NGUI): a scrolled panel; ResetPosition scrolls back to where it started.
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
	Vector3 startPos;
	Vector4 startClip;

	void Awake()
	{
		startPos = transform.localPosition;
		startClip = GetComponent<UIPanel>().clipRange;
	}

	public void ResetPosition()
	{
		transform.localPosition = startPos;
		GetComponent<UIPanel>().clipRange = startClip;
	}
}

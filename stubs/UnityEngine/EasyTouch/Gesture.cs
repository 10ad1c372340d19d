// Stand-in for EasyTouch's Gesture (not the EasyTouch plug-in): one finger's tap or swipe, with the object under the touch.
using UnityEngine;

public class Gesture
{
	public int fingerIndex;
	public Vector2 position;
	public Vector2 swipeVector;
	public EasyTouch.SwipeType swipe;
	public GameObject pickObject;

	internal static Gesture At(Vector2 start, Vector2 pos, EasyTouch.SwipeType swipe)
	{
		Gesture g = new Gesture();
		g.position = pos;
		g.swipeVector = pos - start;
		g.swipe = swipe;
		RaycastHit hit;
		if (Physics.Raycast(Camera.main.ScreenPointToRay(pos), out hit)) g.pickObject = hit.collider.gameObject;
		return g;
	}

	// Direction of the swipe in degrees (0 = right, 90 = up).
	public float GetSwipeOrDragAngle()
	{
		return (float)(System.Math.Atan2(swipeVector.y, swipeVector.x) * 180.0 / System.Math.PI);
	}

	// The touch point in the world at depth z in front of the main camera (the game never asks for world z).
	public Vector3 GetTouchToWordlPoint(float z, bool worldZ)
	{
		return Camera.main.ScreenToWorldPoint(new Vector3(position.x, position.y, z));
	}
}

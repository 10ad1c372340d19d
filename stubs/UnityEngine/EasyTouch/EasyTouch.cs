// Stand-in for EasyTouch (not the EasyTouch plug-in): static gesture events, raised by the host from taps and drags (RaiseTap / RaiseSwipe).
using UnityEngine;

public class EasyTouch : MonoBehaviour
{
	public enum SwipeType { None, Left, Right, Up, Down, Other }
	public delegate void SimpleTapHandler(Gesture gesture);
	public delegate void SwipeStartHandler(Gesture gesture);
	public delegate void SwipeHandler(Gesture gesture);
	public delegate void SwipeEndHandler(Gesture gesture);

	public static event SimpleTapHandler On_SimpleTap;
	public static event SwipeStartHandler On_SwipeStart;
	public static event SwipeHandler On_Swipe;
	public static event SwipeEndHandler On_SwipeEnd;

	// How straight a swipe must be (cosine to the axis) to count as Left/Right/Up/Down.
	public static float swipeTolerance = 0.85f;

	public static void RaiseTap(Vector2 screenPos)
	{
		if (On_SimpleTap != null) On_SimpleTap(Gesture.At(screenPos, screenPos, SwipeType.None));
	}

	public static void RaiseSwipe(Vector2 from, Vector2 to)
	{
		SwipeType type = Classify(to - from);
		if (On_SwipeStart != null) On_SwipeStart(Gesture.At(from, from, SwipeType.None));
		if (On_Swipe != null) On_Swipe(Gesture.At(from, to, type));
		if (On_SwipeEnd != null) On_SwipeEnd(Gesture.At(from, to, type));
	}

	static SwipeType Classify(Vector2 d)
	{
		float len = (float)System.Math.Sqrt(d.x * d.x + d.y * d.y);
		if (len == 0f) return SwipeType.None;
		float x = d.x / len, y = d.y / len;
		if (x >= swipeTolerance) return SwipeType.Right;
		if (x <= -swipeTolerance) return SwipeType.Left;
		if (y >= swipeTolerance) return SwipeType.Up;
		if (y <= -swipeTolerance) return SwipeType.Down;
		return SwipeType.Other;
	}
}

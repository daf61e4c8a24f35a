// Stand-in for FingerGestures: the global swipe event, raised by the host through FireSwipe.
using UnityEngine;

public static class FingerGestures
{
	public enum SwipeDirection { Left, Right, Up, Down }

	public delegate void SwipeEventHandler(int fingerIndex, Vector2 startPos, SwipeDirection direction, float velocity);

	public static event SwipeEventHandler OnFingerSwipe;

	// A one-finger swipe from the screen centre; false when nobody listens.
	public static bool FireSwipe(SwipeDirection direction, float velocity = 1000f)
	{
		SwipeEventHandler handler = OnFingerSwipe;
		if (handler == null) return false;
		handler(0, new Vector2(Screen.width / 2f, Screen.height / 2f), direction, velocity);
		return true;
	}
}

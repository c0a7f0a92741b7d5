using UnityEngine;

/// <summary>
/// The first touch of the main screen, read once a frame by Update: from the touch screen when it
/// is touched, else from the left mouse button (down is Began, held is Moved or Stationary, up is
/// Ended). touchCount is the number of touches (1 while the mouse button is held or released this
/// frame).
/// </summary>
public class MainTouchWrap
{
	public int touchCount;
	public TouchPhase phase;
	public Vector2 position;

	private bool mouseHeld;

	public void Update()
	{
		if (Input.touchCount > 0)
		{
			Touch touch = Input.touches[0];
			touchCount = Input.touchCount;
			phase = touch.phase;
			position = touch.position;
			mouseHeld = false;
			return;
		}

		Vector2 mouse = Input.mousePosition;
		if (Input.GetMouseButtonDown(0))
		{
			mouseHeld = true;
			touchCount = 1;
			phase = TouchPhase.Began;
		}
		else if (Input.GetMouseButtonUp(0) && mouseHeld)
		{
			mouseHeld = false;
			touchCount = 1;
			phase = TouchPhase.Ended;
		}
		else if (mouseHeld)
		{
			touchCount = 1;
			phase = mouse != position ? TouchPhase.Moved : TouchPhase.Stationary;
		}
		else
		{
			touchCount = 0;
		}
		position = mouse;
	}
}

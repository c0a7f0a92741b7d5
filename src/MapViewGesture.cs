using UnityEngine;

/// <summary>
/// Gestures of the world map: one finger (or the mouse) drags the map, a press that barely moved
/// taps the tile under it, and two fingers pinch to zoom.
/// </summary>
public class MapViewGesture : BaseGesture
{
	// A press that moved less than this many pixels counts as a tap.
	private const float TAP_DISTANCE = 10f;

	protected MapView view;

	private bool pressed;
	private bool dragging;
	private Vector2 pressPosition;
	private Vector2 lastPosition;
	private float lastPinchDistance;

	public MapViewGesture(MapView view)
	{
		this.view = view;
	}

	public override void Update()
	{
		if (Input.touchCount >= 2)
		{
			Touch[] touches = Input.touches;
			float distance = (touches[0].position - touches[1].position).magnitude;
			if (lastPinchDistance > 0 && distance > 0)
			{
				view.Scale(distance / lastPinchDistance);
			}
			lastPinchDistance = distance;
			return;
		}
		lastPinchDistance = 0;

		Vector2 position = Input.mousePosition;
		if (Input.GetMouseButtonDown(0))
		{
			pressed = true;
			dragging = false;
			pressPosition = position;
			lastPosition = position;
			return;
		}
		if (!pressed)
		{
			return;
		}
		if (!dragging && (position - pressPosition).magnitude >= TAP_DISTANCE)
		{
			dragging = true;
			view.OnMoveBegin();
		}
		if (dragging && position != lastPosition)
		{
			view.Move(position, lastPosition);
		}
		lastPosition = position;
		if (Input.GetMouseButtonUp(0))
		{
			pressed = false;
			if (dragging)
			{
				view.OnMoveEnd();
			}
			else
			{
				view.Hit(position);
			}
		}
	}
}

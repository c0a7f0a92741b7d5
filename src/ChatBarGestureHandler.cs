using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class ChatBarGestureHandler : MonoBehaviour
{
	// Emits gestures to the chat bar to signal that the user clicked or swiped.
	
	// Letting this handler be a component attached to the touch area is
	// just an excuse to have all chat bar related logic in the
	// chat bar folder.
	
	private Collider hoveredObjectOnMouseDown = null;
	private float positionOnMouseDown = 0;
	
	
	/// <summary>
	/// Polls the mouse every frame rather than relying on NGUI events, and classifies each press
	/// and release on this collider as a tap or a swipe.
	/// </summary>
	void Update() 
	{
		RaycastHit hit;
		UICamera.Raycast(Input.mousePosition, out hit);
		Collider hoveredObject = hit.collider;
		
		float mousePosition = Input.mousePosition.x;
		if (Input.GetMouseButtonDown(0)) {
			hoveredObjectOnMouseDown = hoveredObject;
			positionOnMouseDown = mousePosition;
		}

		if (Input.GetMouseButtonUp(0)) {
			// Must begin and end on listening collider
			if (hoveredObjectOnMouseDown != collider || hoveredObject != collider)
				return;
			
			float delta = mousePosition - positionOnMouseDown;
			// Horizontal moves over 50 screen pixels count as swipes; delta is reduced to +1 or
			// -1, e.g. -120 becomes -1.
			if (Mathf.Abs(delta) > 50) {
				delta = delta / Mathf.Abs(delta);
				SendMessageUpwards("ChatBarSwipeGesture", (int)delta);
			} else {
				SendMessageUpwards("ChatBarClickGesture");
			}
		}
	}
}

using UnityEngine;

/// <summary>
/// The camera of the dragon keep scene. It keeps looking at the dragon and, while dragging is
/// allowed (both by the scene and for the moment), a mouse drag turns it around the dragon.
/// walkSpeed and rotateSpeed, when above zero, override the dragon's own speeds.
/// </summary>
public class DragonKeepCamera : MonoBehaviour
{
	public GameObject dragon;
	public float walkSpeed;
	public float rotateSpeed;
	public float dragDegreesPerPixel = 0.3f;

	private bool dragAble = true;
	private bool globalDragAble = true;
	private bool dragging;
	private Vector3 lastMouse;

	public void SetDragAble(bool able)
	{
		dragAble = able;
		if (!able)
			dragging = false;
	}

	public void SetGlobalDragAble(bool able)
	{
		globalDragAble = able;
		if (!able)
			dragging = false;
	}

	void LateUpdate()
	{
		if (dragon == null)
			return;
		Vector3 target = dragon.transform.position;
		if (dragAble && globalDragAble)
		{
			if (Input.GetMouseButtonDown(0))
			{
				dragging = true;
				lastMouse = Input.mousePosition;
			}
			else if (Input.GetMouseButtonUp(0))
			{
				dragging = false;
			}
			if (dragging)
			{
				Vector3 mouse = Input.mousePosition;
				transform.RotateAround(target, Vector3.up, (mouse.x - lastMouse.x) * dragDegreesPerPixel);
				lastMouse = mouse;
			}
		}
		transform.LookAt(target);
	}
}

using UnityEngine;

/// <summary>
/// The pointer position on screen: a touch's when the device is touched, else the mouse's.
/// </summary>
public static class WrapInput
{
	public static Vector3 GetTouchPosition(int index)
	{
		if (Input.touchCount > index)
		{
			return Input.touches[index].position;
		}
		return Input.mousePosition;
	}
}

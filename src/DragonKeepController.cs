/*
 * While the UI is dragged, rotates an assigned transform about its vertical axis by half a degree
 * per horizontal unit times speed, and cancels the click.
 */
using UnityEngine;

public class DragonKeepController : MonoBehaviour
{
	public Transform target;

	public float speed = 1f;

	public void Init(Transform target)
	{
		this.target = target;
	}

	private void OnDrag(Vector2 delta)
	{
		if (this.target == null)
		{
			return;
		}
		UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;
		this.target.localRotation = Quaternion.Euler(0f, -0.5f * delta.x * this.speed, 0f) * this.target.localRotation;
	}
}

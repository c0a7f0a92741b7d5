/*
 * Places one popup beside a tapped cell inside the display bounds and hides it when a click lands
 * outside the popup. InitPopupFrame must run first: it stores the bounds and snapshots the popup's
 * child colliders, which the click check later uses. Opening hides any shown popup, runs the
 * caller's callback, then measures and positions the popup.
 */
using UnityEngine;
using System.Linq;

public class PopupFrame : MonoBehaviour {

	public GameObject PopupInstance;
	public GameObject Arrow;
	public GameObject PopContainer;

	private Bounds DisplayBounds;
	private Collider lastHit;
	private Collider[] colliders;
	private bool isArrowOnBottom;

	public void InitPopupFrame(Bounds bounds)
	{
		DisplayBounds = bounds;
		colliders = PopupInstance.GetComponentsInChildren<Collider> ();
	}

	public void OpenPopupFrame(Transform cellItem, System.Action callBack)
	{
		CloseCurrentPopup ();

		// Layout runs after the callback, so it measures the popup with whatever the callback
		// changed.
		callBack ();

		SetPopupInstanceLayout (cellItem);
	}

	private void SetPopupInstanceLayout(Transform cellItem)
	{
		var parentItem = transform;

		var cellBound = NGUIMath.CalculateRelativeWidgetBounds (parentItem, cellItem);
		var popupBound = NGUIMath.CalculateRelativeWidgetBounds (parentItem, PopupInstance.transform);

		var halfWidth = popupBound.size.x / 2;
		var targetPosition = new Vector3 (cellBound.center.x, cellBound.min.y);
		// Negative offset means overflow past the left edge. With cell center 50, half width 100
		// and left bound 0, offset is -50 and the popup's left edge lands at 0.
		var offset = Mathf.Min (0, targetPosition.x - halfWidth - DisplayBounds.min.x);

		if (offset == 0)
		{
			offset = Mathf.Max (0, targetPosition.x + halfWidth - DisplayBounds.max.x);
		}

		// If the popup below the cell would cross the bottom bound, it anchors to the cell's top
		// instead.
		if (targetPosition.y - popupBound.size.y < DisplayBounds.min.y)
		{
			targetPosition.y = cellBound.max.y;
			IsArrowOnBottom = true;
		}
		else
		{
			IsArrowOnBottom = false;
		}

		PopupInstance.transform.localPosition = targetPosition + new Vector3 (-halfWidth - offset, 0, 0);

		var arrowPosition = Arrow.transform.localPosition;
		// The arrow moves opposite to the popup's shift (100 - 50 = 50 in the example).
		arrowPosition.x = halfWidth + offset;
		Arrow.transform.localPosition = arrowPosition;
	}

	private bool IsArrowOnBottom {
		get
		{
			return isArrowOnBottom;
		}
		set
		{
			isArrowOnBottom = value;

			// The container is raised by its own height and the arrow turned 180 degrees.
			var containerBound = NGUIMath.CalculateRelativeWidgetBounds (transform, PopContainer.transform);
			var offset = containerBound.size.y;
			var position = isArrowOnBottom ? new Vector3 (0, offset) : Vector3.zero;
			var rotateZ = isArrowOnBottom ? 180 : 0;

			Arrow.transform.localEulerAngles = new Vector3 (0, 0, rotateZ);
			PopContainer.transform.localPosition = position;
		}
	}

	void Update()
	{
		ListenForClick ();
	}

	void ListenForClick ()
	{
		if (!HasPopupOpened || !Input.GetMouseButtonDown(0)) {
			return;
		}

		lastHit = UICamera.lastHit.collider;
		// Clicks on colliders added after InitPopupFrame also count as outside.
		if (!colliders.Contains (lastHit))
		{
			CloseCurrentPopup ();
		}
	}

	private bool HasPopupOpened
	{
		get {
			return PopupInstance.activeSelf;
		}
	}

	void CloseCurrentPopup()
	{
		if (HasPopupOpened)
		{
			PopupInstance.SetActive (false);
		}
	}
}

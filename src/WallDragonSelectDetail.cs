using System;
using UnityEngine;

/// <summary>
/// The wall's creature formation: a row of WallDragonSelectItem slots (each handed to
/// addSlotHandler with its index), a save button (saveHandler), and the slide of a dropped
/// creature back to its slot when it found no place (then slidebackCompleteHandler).
/// </summary>
public class WallDragonSelectDetail : MonoBehaviour
{
	public WallDragonSelectItem itemTemplate;
	public UIGrid grid;
	public UIImageButton saveButton;
	/// <summary>
	/// Slots shown at least, opened or not.
	/// </summary>
	public int slotCount = 5;
	public float slideDuration = 0.3f;

	public event Action<int, Transform> addSlotHandler;
	public event Action saveHandler;
	public event Action slidebackCompleteHandler;

	private WallDragonSelectItem sliding;
	private Vector3 slideFrom;
	private Vector3 slideTo;
	private float slideTime;

	void Awake()
	{
		UIButtonMessage message = saveButton.GetComponent<UIButtonMessage>();
		if (message == null)
		{
			message = saveButton.gameObject.AddComponent<UIButtonMessage>();
		}
		message.target = gameObject;
		message.functionName = "OnSaveClicked";
	}

	/// <summary>
	/// Makes the slots, as many as creatures there are (slotCount at least).
	/// </summary>
	public void InitUI(int dragonCount)
	{
		int count = Mathf.Max(slotCount, dragonCount);
		for (int i = 0; i < count; i++)
		{
			WallDragonSelectItem item = Instantiate(itemTemplate) as WallDragonSelectItem;
			item.transform.parent = grid.transform;
			item.transform.localScale = Vector3.one;
			item.Index = i;
			item.IsValid = false;
			if (addSlotHandler != null)
			{
				addSlotHandler(i, item.transform);
			}
		}
		grid.Reposition();
	}

	/// <summary>
	/// Takes the creature off the cursor and moves it from from to to (world positions), where it
	/// goes away.
	/// </summary>
	public void SlideItemBackSlot(WallDragonSelectItem item, Vector3 from, Vector3 to)
	{
		item.transform.parent = transform;
		item.transform.position = from;
		sliding = item;
		slideFrom = from;
		slideTo = to;
		slideTime = 0f;
	}

	void Update()
	{
		if (sliding == null)
		{
			return;
		}
		slideTime += Time.deltaTime;
		float t = slideDuration > 0f ? Mathf.Clamp01(slideTime / slideDuration) : 1f;
		sliding.transform.position = Vector3.Lerp(slideFrom, slideTo, t);
		if (t >= 1f)
		{
			Destroy(sliding.gameObject);
			sliding = null;
			if (slidebackCompleteHandler != null)
			{
				slidebackCompleteHandler();
			}
		}
	}

	void OnSaveClicked()
	{
		if (saveHandler != null)
		{
			saveHandler();
		}
	}
}

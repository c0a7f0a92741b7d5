using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Item cells in rows of maxPerline, cellWidth by cellHeight with padding between them. Cells are
/// kept once added: Reset hides them all and starts the layout again from the first cell,
/// TryGetItem hands back a kept cell to fill again, AddItem places a cell (new or kept) in the next
/// free slot and ActiveItem shows a kept cell again.
/// </summary>
public class ItemsGrid : MonoBehaviour
{
	public const int maxPerline = 4;
	public const float cellWidth = 120f;
	public const float cellHeight = 120f;
	public const float cellPaddingHorizontal = 10f;
	public const float cellPaddingVertical = 10f;

	private readonly List<GameObject> items = new List<GameObject>();
	private int count;

	public void AddItem(GameObject item)
	{
		if (!items.Contains(item))
		{
			items.Add(item);
		}
		Transform t = item.transform;
		Vector3 scale = t.localScale;
		t.parent = transform;
		t.localScale = scale;
		t.localPosition = SlotPosition(count, t.localPosition.z);
		item.SetActive(true);
		count++;
	}

	/// <summary>
	/// The kept cell at that index, or null.
	/// </summary>
	public GameObject TryGetItem(int index)
	{
		return index >= 0 && index < items.Count ? items[index] : null;
	}

	public void ActiveItem(int index)
	{
		items[index].SetActive(true);
	}

	public void Reset()
	{
		foreach (GameObject item in items)
		{
			item.SetActive(false);
		}
		count = 0;
	}

	/// <summary>
	/// Puts every kept cell back in the slot of its index.
	/// </summary>
	public void ResetPos()
	{
		for (int i = 0; i < items.Count; i++)
		{
			items[i].transform.localPosition = SlotPosition(i, items[i].transform.localPosition.z);
		}
	}

	private static Vector3 SlotPosition(int slot, float z)
	{
		return new Vector3(slot % maxPerline * (cellWidth + cellPaddingHorizontal), -(slot / maxPerline) * (cellHeight + cellPaddingVertical), z);
	}
}

/*
 * Stacks child objects in one downward column and lays them all out again after every add or
 * remove. Each item sits at x 0, one step below the previous. The step is FixedItemHeight plus
 * itemSpace, or the item's measured widget height plus itemSpace when FixedItemHeight is zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DList : MonoBehaviour {
	protected List<GameObject> _itemsList;
	public float itemSpace;
	private float nextY;
	public float FixedItemHeight;

	private List<GameObject> itemsList {
		get {
			if (_itemsList == null) {
				_itemsList = new List<GameObject>();
			}

			return _itemsList;
		}
	}

	public virtual int NumItems {
		get {
			return itemsList.Count;
		}
	}

	public void AddItem(GameObject obj) {
		itemsList.Add(obj);
		// Reparenting changes local values to keep world ones, so the old local position and scale
		// are restored.
		var _cp = obj.transform.localPosition;
		var _cs = obj.transform.localScale;
		obj.transform.parent = gameObject.transform;
		obj.transform.localPosition = _cp;
		obj.transform.localScale = _cs;
		
		ItemsAutoLayout();
	}

	public GameObject GetItem (int index) {
		if (index < itemsList.Count) {
			return itemsList[index];
		}

		return null;
	}

	public void RemoveItem(GameObject obj, bool destroy = true) {
		itemsList.Remove(obj);
		// Unparented before the layout runs, since Destroy only takes effect at the end of the
		// frame.
		obj.transform.parent = null;

		ItemsAutoLayout();

		if (destroy) {
			UnityEngine.Object.Destroy(obj);
		}
	}

	public void RemoveItemAt(int index, bool destroy = true) {
		var _gameObject = itemsList[index];
		itemsList.RemoveAt(index);

		_gameObject.transform.parent = null;

		ItemsAutoLayout();

		if (destroy) {
			UnityEngine.Object.Destroy(_gameObject);
		}
	}

	public virtual void RemoveAll (bool destroy = true) {
		while (NumItems > 0) {
			GameObject _gameObject = GetItem(0);
			itemsList.Remove(_gameObject);
			_gameObject.transform.parent = null;

			if (destroy) {
				UnityEngine.Object.Destroy(_gameObject);
			}
		}

		ItemsAutoLayout();
	}

	public void ItemsAutoLayout () {
		nextY = 0;
		GameObject item;
		for(int i = 0; i < itemsList.Count; i++) {
			item = itemsList[i];
			item.transform.localPosition = new Vector3(0, nextY, 0);
			// Example: with FixedItemHeight 0, itemSpace 5 and items 30 and 50 high, the items sit
			// at y 0 and -35, and a third would go at -90.
			if (Mathf.Abs(FixedItemHeight) <= float.Epsilon) {
				nextY -= NGUIMath.CalculateRelativeWidgetBounds(item.transform).size.y + itemSpace;
			} else {
				nextY -= FixedItemHeight + itemSpace;
			}
		}
	}
}

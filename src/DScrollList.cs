/*
 * Keeps its own ordered list of items for a ScrollView, handing each added item to the base class
 * as well. After each change it places the active items end to end. Vertical arrangement stacks
 * them downward from y 0, and any other arrangement runs them rightward from x 0. The step is
 * FixedItemHeight or each item's measured bounds, plus itemSpace.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DScrollList : ScrollView {
	public float itemSpace;
	private float nextStep;
	public float FixedItemHeight;
	
	protected List<GameObject> cet = new List<GameObject>();
	
	public virtual int NumItems {
		get {
			return cet.Count;
		}
	}

	protected override void Awake () {
		base.Awake();
	}

	public override void AddItem(GameObject obj) {
		cet.Add(obj);
		base.AddItem(obj);

		ItemsAutoLayout();
	}

	public virtual GameObject GetItem (int index) {
		// Indices at or past the end give null; negative ones throw.
		if (index < cet.Count) {
			return cet[index];
		}
		
		return null;
	}
	
	public int IndexOf(GameObject obj) {
		return cet.IndexOf(obj);
	}

	public virtual void RemoveItem(GameObject obj, bool destroy = true) {
		cet.Remove(obj);
		obj.transform.parent = null;
		
		ItemsAutoLayout();
		
		if (destroy) {
			UnityEngine.Object.Destroy(obj);
		}
	}
	
	public virtual void RemoveItemAt(int index, bool destroy = true) {
		var _gameObject = cet[index];
		cet.RemoveAt(index);

		_gameObject.transform.parent = null;

		ItemsAutoLayout();
		
		if (destroy) {
			UnityEngine.Object.Destroy(_gameObject);
		}
	}

	public virtual void RemoveAll (bool destroy = true) {
		while (NumItems > 0) {
			GameObject _gameObject = GetItem(0);
			cet.Remove(_gameObject);
			_gameObject.transform.parent = null;
			
			if (destroy) {
				UnityEngine.Object.Destroy(_gameObject);
			}
		}

		ItemsAutoLayout();
		// ItemsAutoLayout returns at once on an empty list, so after everything is removed
		// ResetPosition is the only step that runs.
		ResetPosition();
	}

	public virtual void ItemsAutoLayout () {
		if (cet.Count == 0) {
			return;
		}


		nextStep = 0;
		GameObject item;
		for(int i = 0; i < cet.Count; i++) {
			item = cet[i];
			// Inactive items are skipped and take up no space.
			if (!item.activeInHierarchy) {
				continue;
			}

			if (arrangement == ScrollView.Arrangement.Vertical) {
				item.transform.localPosition = new Vector3(0, nextStep, 0);
			} else {
				item.transform.localPosition = new Vector3(nextStep, 0, 0);
			}

			if (Mathf.Abs(FixedItemHeight) <= float.Epsilon) {
				if (arrangement == ScrollView.Arrangement.Vertical) {
					nextStep -= NGUIMath.CalculateRelativeWidgetBounds(item.transform).size.y + itemSpace;
				} else {
					nextStep += NGUIMath.CalculateRelativeWidgetBounds(item.transform).size.x + itemSpace;
				}
			} else {
				if (arrangement == ScrollView.Arrangement.Vertical) {
					nextStep -= FixedItemHeight + itemSpace;
				} else {
					nextStep += FixedItemHeight + itemSpace;
				}
			}
		}

		// Once positions have changed, dragPanel.customizeBounds is turned off and UpdateBounds is
		// called.
		dragPanel.customizeBounds = false;
		UpdateBounds ();
	}

	protected virtual void CreateList () {

	}
}

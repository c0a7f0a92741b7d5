/*
 * Drop-down list of saved emails, opened by clicking the arrow. Each opening fills the grid with
 * one label per item, reusing inactive children before instantiating the prefab. It then sizes the
 * background to the item count and moves the highlight to the selected item. Hiding deactivates
 * every child so the next opening can reuse them. Clicking an item stores it, reports it through
 * onSelectItem and closes the list.
 */
using UnityEngine;

using System.Collections.Generic;
using System;
using System.Collections;

 
public class PrivetorSwitchAccountPopuList : MonoBehaviour{

	public GameObject popuListRoot;
	public UIGrid grid;
	public UISprite bg;
	public UISprite highBg;
	
	public UILabel itemPrefab;
	public GameObject arrow;
	public Action<string> onSelectItem;
	
	private string selectedItem;
	private List<string> items = new List<string>();

	private void Awake()
	{
		itemPrefab.gameObject.SetActive(false);
		popuListRoot.SetActive(false);
		UIEventListener.Get(arrow).onClick = PopuEmailList;
		UIEventListener.Get(arrow).onSelect = OnSelectArrow;
	}
	
	public void SetSelectedItem(string item)
	{
		selectedItem = item;
	}
	
	public void AddPopuItem(string item)
	{
		items.Add(item);
	}
	
	public void AddPopuList(List<string> list)
	{
		items.AddRange(list);
	}

	public void HidePopuList(){
		if(!popuListRoot.gameObject.activeSelf){
			return;
		}
		for(int i = grid.transform.childCount -1;i>=0;i--){
			grid.transform.GetChild(i).gameObject.SetActive(false);
		}
		popuListRoot.gameObject.SetActive(false);
	}

	private void PopuEmailList(GameObject sender){
		bool isActive = popuListRoot.gameObject.activeSelf ;
		if(isActive)
		{
			HidePopuList();
			return;
		}
		popuListRoot.gameObject.SetActive(!isActive);
		int selectedIndex = -1;
		for(int i=0;i<items.Count;i++){
			// GetCachedItem returns an inactive child, and each one is activated before the next
			// call, so the same child is never handed out twice in one pass.
			GameObject go = GetCachedItem();
			go.transform.parent = grid.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = new Vector3(33F,33F,1F);
			go.transform.localRotation = Quaternion.identity;
			go.gameObject.SetActive(true);
			go.GetComponent<UILabel>().text = items[i];
			UIEventListener.Get(go).onClick = OnSelectItem;
			if(items[i] == selectedItem){
				selectedIndex = i;
			}
		}
		grid.Reposition();
		float cellHight = grid.cellHeight;
		Vector3 vec = bg.transform.localScale;
		// Background height is cellHeight per item plus 4, so 3 items with cellHeight 30 give 94.
		vec.y = cellHight * items.Count + 4;
		bg.transform.localScale = vec;
		
		if(selectedIndex != -1){
			Vector3 pos = highBg.transform.localPosition;
			// The highlight steps down one cell per index, so index 2 with cellHeight 30 sits at y
			// -60.
			pos.y = selectedIndex * cellHight * -1F;
			highBg.transform.localPosition = pos;
		}
	}
	
	private void OnSelectArrow(GameObject obj,bool selected){
		if (!selected) {
			// Hiding waits at least 0.1 s of frame time, so the list stays up briefly after the
			// arrow loses selection.
			StartCoroutine(YieldHidePopuList());
		}
	}

	private IEnumerator YieldHidePopuList()
	{
		float t=0;
		while(t<0.1f)
		{
			t+=Time.deltaTime;yield return null;
		}
		HidePopuList();
	}
	
	private GameObject GetCachedItem(){
		for(int i=grid.transform.childCount-1;i>= 0 ;i--){
			if(!grid.transform.GetChild(i).gameObject.activeSelf){
				return grid.transform.GetChild(i).gameObject;
			}
		}
		return Instantiate(itemPrefab.gameObject) as GameObject;
	}
	
	private void OnSelectItem(GameObject sender){
		selectedItem = sender.GetComponent<UILabel>().text;
		if(onSelectItem != null)
		{
			onSelectItem(selectedItem);
		}
		HidePopuList();
	}
}

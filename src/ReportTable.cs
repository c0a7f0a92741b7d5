/*
 * Stacks child rows downward and keeps the stack's height. A child with a ReportLayout is placed
 * at the cursor mLayoutY, which then drops by that child's height, and the table's own height
 * becomes the cursor's absolute value. Rows of 40 and 60 therefore sit at 0 and -40, and the table
 * is 100 high. Children without a ReportLayout are parented but neither placed nor counted.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ReportTable : MonoBehaviour {
	private float mLayoutY = 0;
	List<ChildItem> mChilds = new List<ChildItem>();
	private class ChildItem
	{
		public GameObject go;
		/// <summary>
		/// Clear destroys only the children that Create made; other children are just dropped from
		/// the list.
		/// </summary>
		public bool created;
		
		public ChildItem(GameObject go, bool created)
		{
			this.go = go;
			this.created = created;
		}
	}
	
	public Action<ReportTable> OnLayoutChanged;

	public float TotalHeight()
	{
		float totalHeight = 0;
		foreach(ChildItem item in mChilds)
		{
			ReportLayout layout = item.go.GetComponent<ReportLayout>();
			if(layout != null)
				totalHeight += layout.height;
		}
		return totalHeight;
	}
	
	public T Create<T>(GameObject prefab) where T : Component
	{
		return Create(prefab).GetComponent<T>();
	}
	
	public float GetCurrentPosY()
	{
		return mLayoutY;
	}
	
	public virtual float LayoutYInit{
		get {
			return 0;
		}
	}
	
	public GameObject Create(GameObject prefab)
	{
		GameObject go = GameObject.Instantiate(prefab) as GameObject;
		go.SetActive(true);
		Add(go, true);
		return go;
	}
	
	/// <summary>
	/// Unlike Add, this keeps the child's scale, skips the NGUI parent notification and never marks
	/// the child as created.
	/// </summary>
	public void AddWithNoBounds(GameObject go) {
		go.transform.parent = this.gameObject.transform;
		go.transform.localRotation = Quaternion.identity;
		go.layer = this.gameObject.layer;
		
		go.transform.localPosition = new Vector3(0, mLayoutY, -5);
		ReportLayout gl = go.GetComponent<ReportLayout>();
		
		if (gl != null) {
			go.transform.localPosition = new Vector3(0, mLayoutY, -5);
			mLayoutY -= gl.height;
			Layout.height = Mathf.Abs(mLayoutY);
		}
		
		mChilds.Add(new ChildItem(go, false));
	}
	
	public void Add(GameObject go, bool created = false)
	{
		float z = -5;
		
		go.transform.parent = this.gameObject.transform;
		go.transform.localScale = Vector3.one;
		go.transform.localRotation = Quaternion.identity;
		go.layer = this.gameObject.layer;
		
		ReportLayout gl = go.GetComponent<ReportLayout>();
		if(gl != null) {
			go.transform.localPosition = new Vector3(0, mLayoutY, z);
			mLayoutY -= gl.height;
			Layout.height  = Mathf.Abs(mLayoutY);
		}	
		
		mChilds.Add(new ChildItem(go, created));
		NGUITools.MarkParentAsChanged(go);
	}
	
	public void Clear()
	{
		foreach(ChildItem item in mChilds)
		{
			if(item.created)
			{
				NGUITools.Destroy(item.go);
			}
		}
		mChilds.Clear();
		
		mLayoutY = LayoutYInit;
	}
	
	/// <summary>
	/// Re-stacks every child from LayoutYInit and keeps each child's z.
	/// </summary>
	public virtual void Refresh()
	{
		mLayoutY = LayoutYInit;
		foreach(ChildItem item in mChilds)
		{
			ReportLayout layout = item.go.GetComponent<ReportLayout>();
			if(layout != null)
			{
				item.go.transform.localPosition = new Vector3(0, mLayoutY, item.go.transform.localPosition.z);
				mLayoutY -= layout.height;
			}
		}
		
		Layout.height  = Mathf.Abs(mLayoutY);
		
	}
	
	public ReportLayout Layout{
		get{ 
			return this.gameObject.GetComponent<ReportLayout>();
		}
	}
	
	/// <summary>
	/// Refreshes the parent ReportTable and recurses upward, so every enclosing table re-stacks
	/// before this table's OnLayoutChanged fires.
	/// </summary>
	public void MarkLayoutChanged() {
		ReportTable rows = this.transform.parent.GetComponent<ReportTable>();
		
		if (rows != null) {
			rows.Refresh();
			rows.MarkLayoutChanged();
		}
		
		if (OnLayoutChanged != null) {
			OnLayoutChanged(this);
		}
	}
}

/*
 * Slider swap panel with the boost list at page 0 and the details at page 1. A back button can
 * raise BackHomeHandler.
 */
using System;
using UnityEngine;

public class BoostSwapPanel : SliderSwapPanel
{
	public GameObject boostList;
	public GameObject boostDetailsList;
	public UIImageButton backButton;
	public TableView tableView;
	public ShopListItem itemTemplate;
	
	/// <summary>
	/// -1 means no page has been opened yet, so the first OpenPageAt call always reaches the base
	/// panel.
	/// </summary>
	private int currentIndex = -1;
	
	public event EventHandler BackHomeHandler;
	
	public override void Awake()
	{
		base.Awake();
		this.AddPageAt(0, "boostList", boostList);
		this.AddPageAt(1, "boostDetailsList", boostDetailsList);
	}

	public override void OpenPageAt(int index, object data = null, bool playAnim = true)
	{
		if (currentIndex != index) {
			// The data argument is dropped here; the base panel always receives null.
			base.OpenPageAt(index, null, playAnim);
		}
		
		currentIndex = index;
	}
	
	public void BackHome()
	{
		this.BackHomeHandler(this, new EventArgs());
	}
	
}

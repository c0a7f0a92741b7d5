/*
 * Builds a horizontal row of tab buttons from a template, keeps exactly one selected button with
 * the pressed skin, and passes clicks on other tabs to clickTabButtonHandler. The Set methods move
 * the selection to fixed positions.
 */
using UnityEngine;
using System.Collections.Generic;

public class TabButtonList : MonoBehaviour
{
	public delegate void TabButtonListClickHandler (TabButtonVO vo);
	
	public TabButtonListClickHandler clickTabButtonHandler;

	public List<TabImageButton> buttonList = new List<TabImageButton> ();
	private TabImageButton currentSelected;
	public TabImageButton tabButtonTemplate;
	public float button_space;


	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	/// <summary>
	/// Destroys the existing buttons first. Each new button is placed at an x that grows by its
	/// sprite width plus button_space; for example, widths of 100 and a space of 10 give x values
	/// 0, 110, 220.
	/// </summary>
	public void Create (List<TabButtonVO> tabList)
	{
		TabImageButton tempButton = null;
		Vector3 localScale;
		float x = 0;
		for (int i = 0; i < buttonList.Count; i++) {
			if (buttonList [i] != null) {
				Destroy (buttonList [i].gameObject);
			}
		}
		buttonList.Clear();
		for (int i = 0; i < tabList.Count; i++) {
			tempButton = Instantiate (tabButtonTemplate) as TabImageButton;
			// The local scale is saved because reparenting keeps the world transform.
			localScale = tempButton.transform.localScale;					
			tempButton.transform.parent = gameObject.transform;					
			tempButton.transform.localPosition = new Vector3 (x, 0, 0);				
			tempButton.transform.localScale = localScale;
			x += tempButton.target.transform.localScale.x + button_space;
			tempButton.SetData (tabList [i]);
			tempButton.clickTabHandler = ClickTabHandler;
			buttonList.Add (tempButton);
		}
		// The first tab starts selected, but clickTabButtonHandler is not called for it.
		if (buttonList.Count > 0) {
			currentSelected = buttonList [0];
			currentSelected.SetPressSkin ();
		}
	}

	public void SetTaskCreate ()
	{
		if (buttonList.Count > 0) {
			buttonList [0].SetNormalSkin ();
			currentSelected = buttonList [2];
			currentSelected.SetPressSkin ();
		}
	}

	public void SetUpgradeNoGeneral ()
	{
		if (buttonList.Count > 0) {	
			buttonList [2].SetNormalSkin ();
			buttonList [1].SetNormalSkin ();
			currentSelected = buttonList [0];
			currentSelected.SetPressSkin ();
		}
	}

	public void SetGeneralList ()
	{
		if (buttonList.Count > 0) {
			buttonList [0].SetNormalSkin ();
			if (currentSelected != null) {
				currentSelected.SetNormalSkin ();
			}
			currentSelected = buttonList [1];
			currentSelected.SetPressSkin ();
		}
	}

	private void ClickTabHandler (TabButtonVO vo, TabImageButton button)
	{
		if (currentSelected != null) {
			// Clicking the tab that is already selected does nothing, and the handler is not
			// called.
			if (currentSelected == button) {
				return;
			}
			currentSelected.SetNormalSkin ();
		}
		currentSelected = button;
		currentSelected.SetPressSkin ();
		clickTabButtonHandler (vo);
	}

	/// <summary>
	/// Only turns the BoxCollider on each button's target sprite on or off, skipping buttons whose
	/// sprite has none.
	/// </summary>
	public void SetEnable (bool flag)
	{
		BoxCollider col;
		for (int i = 0; i < buttonList.Count; i++) {
			col = buttonList [i].target.GetComponent<BoxCollider> ();
			if (col != null) {
				col.enabled = flag;
			}
		}

	}
}

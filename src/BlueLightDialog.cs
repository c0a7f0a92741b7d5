/*
 * A blue light reward dialog. InitUI picks the description and button text by whether the tier is
 * reached, and UpdateUI sizes the background and places the combine button according to the item
 * count.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BlueLightDialog : MonoBehaviour {


	public UILabel lblDesc;
	public UILabel lblCombine;
	
	public TableView tableView;
	public BlueLightListItem itemTemplate;

	public UIImageButton btnCombine;
	public UISlicedSprite bg;

	private const int BG_OFFSET = 160;//offset of one item
	private const int BG_SCALE = 550;//scale when having 3 items
	private const int BTN_POS = -680;//button position when having 3 items
	private const int OFFSET_BTN_BG = 50;//offset between button and background
	

	public event EventHandler OnClaimHandler;

	private void OnClaim(){
		OnClaimHandler(this, EventArgs.Empty);
	}

	public void InitUI(bool isReach,int playerRuby,int currentTierRuby){
		if (isReach) {
			lblDesc.text = PrivetorUtilities.DI18n.T("bluelight.reach.description");
			lblCombine.text = PrivetorUtilities.DI18n.T("bluelight.reach.button.name");

		} else {
			var m = new Dictionary<string, object>();
			// Remaining rubies are the tier target minus what the player has.
			m ["left_ruby"] = currentTierRuby - playerRuby;
			lblDesc.text =  PrivetorUtilities.DI18n.T ("payment.banner.bluelight.progressbar.tip",m);
			lblCombine.text = PrivetorUtilities.DI18n.T ("bluelight.unreach.button.name");
		}

	}

	/// <summary>
	/// With fewer than 3 items, dragging is off, the background is 160 high per item and the button
	/// sits 50 below its bottom edge. For 2 items that gives height 320 and button y = bg y - 370.
	/// With 3 or more items, the list scrolls at a fixed height of 550 and the button sits at y
	/// -680.
	/// </summary>
	public void UpdateUI(int itemCount) {
		Vector3 scale = bg.transform.localScale;
		Vector3 pos = btnCombine.transform.localPosition;
		if (itemCount < 3) {
			tableView.dragPanel.enabled = false;

			scale.y = BG_OFFSET * itemCount;

			pos.y = bg.transform.localPosition.y - scale.y - OFFSET_BTN_BG;
		} else {
			tableView.dragPanel.enabled = true;
			scale.y = BG_SCALE; //550 is three bags height, has scorll
			
			pos.y = BTN_POS - 0;
		}
		bg.transform.localScale = scale;
		btnCombine.transform.localPosition = pos;
	}
}

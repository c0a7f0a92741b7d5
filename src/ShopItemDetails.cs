/*
 * Detail popup for a shop item. setContent fills the title, description and icon, and sizes the
 * table's clip area by whether a claim button shows, then adjusts the layout for two optional
 * variants. Without a header, the header is hidden and the table moves up, and its clip area,
 * collider and scroll bar grow by the freed height. With a mystery detail, the dialog height is
 * clamped between 600 and 650 and the detail's scroll area is fitted to that height. UseItem
 * raises UseItemHandler with the stored item.
 */
using UnityEngine;
using System;

using PrivetorUtilities;

public class ShopItemDetails : UIPanel {
	public GameObject item;
	public UILabel title;
	public UILabel desc;
	public UILabel details;
	public LoadTexture ico;
	public UIImageButton useButton;
	
	
	public UILabel lblClaim;
	
	public UITexture mysteryHeader; 
	public UILabel mysteryDetail;
	
	public TableView tableView;
	public UIScrollBar scrollBar;

	public ShopItemDetailsDoubleItem itemTemplate;
	
	
	public UIDraggablePanel draggablePnl;
	public ArmorPackItem armorTemplate;
	public SetArmorPart setArmorTemplate;

	private ShopItemVO shopVo;
	
	public event EventHandler UseItemHandler;

	private float maxDialogHeight = 650;
	private float minDialogHeight = 600;

	public void setContent(ShopItemVO vo) {
		shopVo = vo;
		title.text = vo.title;
		desc.text = vo.desc;


		details.text = string.Empty;
		ico.spriteName = vo.icon;
		
		if(vo.haveChestButton)
		{
			// clipRange is centre x, centre y, width and height; both variants keep the top edge
			// at 0, 460 tall with the button and 560 without.
			tableView.dragPanel.GetComponent<UIPanel>().clipRange = new Vector4(290, -230, 580, 460);
		}
		else
		{
			tableView.dragPanel.GetComponent<UIPanel>().clipRange = new Vector4(290, -280, 580, 560);
		}
		useButton.gameObject.SetActive(vo.haveChestButton);
		if(vo.haveChestButton)
		{
			lblClaim.text = DI18n.T("common.claim");
		}
		// The flag is cleared on the item after it is read, so showing the same item again hides
		// the button.
		vo.haveChestButton = false;
		
		if(!vo.isShowHeader)
		{
			item.SetActive(false);
			Vector3 tableViewPos = tableView.transform.localPosition;
			float desY = Math.Abs(tableViewPos.y);
			UIPanel draggablePanel = tableView.dragPanel.GetComponent<UIPanel>();
			Vector4 clipRange = draggablePanel.clipRange;
			
			// With the table at y -100, desY is 100: the clip height grows by 100 and its centre
			// moves down 50, and the table then moves up 100, so the bottom edge stays put and the
			// top edge rises to where the header was.
			clipRange.y -= desY / 2;
			clipRange.w += desY;
			draggablePanel.clipRange = clipRange;
			
			BoxCollider contentCollider = tableView.content.collider as BoxCollider;
			// The content collider is matched to the enlarged clip area so dragging works over all
			// of it.
			contentCollider.center = new Vector2(clipRange.x, clipRange.y);
			contentCollider.size = new Vector2(clipRange.z, clipRange.w);
			
			Vector3 tempScale = scrollBar.background.transform.localScale;
			tempScale.y += desY;
			scrollBar.background.transform.localScale = tempScale;
			
			tempScale = scrollBar.foreground.transform.localScale;
			tempScale.y += desY;
			scrollBar.foreground.transform.localScale = tempScale;
			
			tableViewPos.y = 0;
			tableView.transform.localPosition = tableViewPos;
		}
		mysteryHeader.gameObject.SetActive(vo.showMysteryDetail);
		mysteryDetail.gameObject.SetActive(vo.showMysteryDetail);
		if(vo.showMysteryDetail) {
			mysteryDetail.text = vo.mysteryDetailDesc;


			Vector3 orignal_size = this.gameObject.GetComponent<BoxCollider>().size;
			float label_height = mysteryDetail.relativeSize.y * mysteryDetail.transform.localScale.y;
			float panel_base_height = 250;

			float panel_height = label_height + panel_base_height;
			// For example, a 300-unit label plus the 250 base gives 550, raised to 600; a 500-unit
			// label gives 750, capped at 650.
			if( label_height + panel_base_height > maxDialogHeight)
			{
				panel_height = maxDialogHeight;
			}
			else if( label_height + panel_base_height < minDialogHeight)
			{
				panel_height = minDialogHeight;
			}

			// Recomputed from the clamped height, so 600 gives 350 units for the detail's scroll
			// area.
			label_height = panel_height - panel_base_height;


			this.gameObject.GetComponent<BoxCollider>().size = new Vector3(orignal_size.x, panel_height, orignal_size.z);


			float clipwidth = 510f;
			float clipheight = 22f;
			// The label's collider uses the clip width and height divided by 22, for example
			// 510/22 ≈ 23.2 wide and 350/22 ≈ 15.9 high.
			float labelwidth = clipwidth /clipheight;
			float labelheight = label_height / clipheight;


			draggablePnl.GetComponent<UIPanel>().clipRange = new Vector4(clipwidth/2, -label_height/2, clipwidth, label_height);
			mysteryDetail.GetComponent<BoxCollider>().center = new Vector3(labelwidth/2, -labelheight/2, -5);
			mysteryDetail.GetComponent<BoxCollider>().size = new Vector3(labelwidth, labelheight, 1);


			{
				// Looks two parents up for a child named "Title"; each step is null-checked, so a
				// different hierarchy leaves the colour unchanged.
				Transform popup = this.transform.parent;
				Transform panel = null;
				if(popup != null)
				{
					panel = popup.parent;
				}
				if(panel != null)
				{
					Transform titleStroke = panel.FindChild("Title");
					if(titleStroke != null)
					{
						UILabel strokeLabel = titleStroke.gameObject.GetComponent<UILabel>();
						if(strokeLabel != null)
						{
							strokeLabel.color = NGUITools.ParseColor("ffd800",0);
						}
					}
				}	
			}
		}
	}
	
	void UseItem() {
		UseItemHandler(this, new ListItem.ItemEventArgs(shopVo, (int)ListItem.ButtonEventType.USE_ITEM_BUTTON));
	}
}

using System;
using UnityEngine;

public class MoreInfoPanel : BasicUIPage
{
	// get or set the level name label text 
	public String LevelName
	{
		get
		{
			return uiLevelName.text;
		}
		set
		{
			uiLevelName.text = value;
		}
	}
	
	// get or set the description name label text 
	public String DescriptionName
	{
		get
		{
			return uiDescName.text;
		}
		set
		{
			uiDescName.text = value;
		}
	}
	
	// set the description label text
	// and adjust the attack info panel size 
	public String Description
	{
		set
		{
			uiDesc.text = value;
			// Rendered height plus a 10 unit margin, for example relative height 3 at scale 20
			// gives 70.
			float infoHeight = uiDesc.relativeSize.y * uiDesc.transform.localScale.y + 10;
			// Relayout happens only when the height changes by more than 0.0001, which skips float
			// noise.
			if(infoHeight - descHeight > 0.0001f || infoHeight - descHeight < -0.0001f )
			{
				AdjustInfoPanel(infoHeight);
				descHeight = infoHeight;
			}
		}
	}

	// get or set the info panel clip range 
	public Vector4 InfoPanelClipRange
	{
		get
		{
			return infoListDragablePanel.GetComponent<UIPanel>().clipRange;
		}
		set
		{
			infoListDragablePanel.GetComponent<UIPanel>().clipRange = value;
		}
	}
	
	// get or set the drap able list scroll bar height
	public float InfoListScrollBarRange
	{
		get
		{
			return infoListScrollBar.GetComponent<UIScrollBar>().background.transform.localScale.y;
		}
		set
		{
			Vector3 scale = infoListScrollBar.GetComponent<UIScrollBar>().background.transform.localScale;
			scale.y = value;
			infoListScrollBar.GetComponent<UIScrollBar>().background.transform.localScale = scale;
		}
	}

	// Record the button of the attack info panel
	public void RecordInfoPanelButtomPos()
	{
		infoPanelBottomPos = infoPanel.transform.localPosition.y - infoPanelBG.transform.localScale.y;
	}

	// adjust the info panel position and size and 
	private void AdjustInfoPanel(float height)
	{
		// update the information panel position and adjust bg
		Vector3 descPos = uiDesc.transform.localPosition;
		Vector3 infoPanelPos = infoPanel.transform.localPosition;
		infoPanelPos.y = descPos.y - height;
		infoPanel.transform.localPosition = infoPanelPos;
		Vector3 infoBgScale = infoPanelBG.transform.localScale;
		// Background height is the gap from the panel top to the recorded bottom, so the bottom
		// edge stays fixed while the top moves.
		infoBgScale.y = infoPanelPos.y - infoPanelBottomPos;
		infoPanelBG.transform.localScale = infoBgScale;
		
		// update the information panel drap range
		Vector4 infoClip = InfoPanelClipRange;
		// The clip keeps 45 units less than the background and is centred below the origin, for
		// example a 245 background gives clip height 200 at y -100; the scroll bar is scaled to
		// match.
		infoClip.w = infoBgScale.y - 45;
		infoClip.y = - infoClip.w * 0.5f;
		InfoPanelClipRange = infoClip;
		InfoListScrollBarRange = infoClip.w;
	}

	public GameObject infoPanel;
	public GameObject infoPanelBG;
	public GameObject infoListDragablePanel;
	public GameObject infoListScrollBar;

	public TableView tableView;
	public MoreInfoItem itemTemplate;
	
	public UILabel uiLevelName;
	public UILabel uiDescName;
	public UILabel uiDesc;
	
	private float descHeight;
	private float infoPanelBottomPos;
}

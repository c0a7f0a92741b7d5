/*
 * Dragon page that holds three tabs, Skill, Detail and Gear, in a swap panel and a matching
 * navigation bar, along with the name, level and recovery widgets. Awake clones the detail page
 * and registers the tabs in the same order in both, so index i names the same page in each. It
 * also routes navigation selections to OnNavigationButtonSelected. Data is passed through to the
 * detail page, and name edits, speed-up and egg clicks are reported as events.
 */
using System;
using UnityEngine;
using PrivetorUtilities;

public class DragonUI : MonoBehaviour, IUIPage
{
	public BoundSwapPanel tabPanel;
	public DragonDetail detailPrefab;
	private DragonDetail dragonDetail;
	public DragonSkill dragonSkill;
	public DragonGear dragonGear;
	
	public event System.EventHandler<System.EventArgs> OnSpeedUp;
	public event System.EventHandler<System.EventArgs> OnChangeDragonName;
	public event System.EventHandler<System.EventArgs> OnClickEgg;
	public System.EventHandler OnOpenPanel;
	
	public UISlider recoveryProgress;
	public UILabel recoveryTime;
	public UISlider upgradeIndicator;
	public CustomizeButtonsListNavigation navigation;
	public UILabel lDragonLevel;
	public UILabel lDragonName;
	public UIInput inputDragonName;
	public UIImageButton btnEdit;
	public GameObject recoveryBar;
	public DragonActionRoot acitonsRoot;
	public BoxCollider egg;
	
	public event EventHandler OpeningComplete;
	public event EventHandler ClosingComplete;
	public event EventHandler GoBack;
	public UITexture dragonBG;
	public UITexture eggIco;
	
	private object data;
	
	public DragonDetail DragonDetail
    {
        get {
            return dragonDetail;
        }
    }
    
	void Awake()
	{
		// The detail page is a clone of the prefab, made before its tab is added and before Data
		// can reach it.
		dragonDetail = UnityEngine.Object.Instantiate(detailPrefab) as DragonDetail;
		
		tabPanel.AddPage("Skill",DI18n.T("common.dragon-skill"),dragonSkill.gameObject);
		navigation.AddPage("Skill",DI18n.T("common.dragon-skill"),null);
		
		tabPanel.AddPage("Detail",DI18n.T("common.upgrade"),dragonDetail.gameObject);
		navigation.AddPage("Detail",DI18n.T("common.upgrade"),null);
		
		tabPanel.AddPage("Gear",DI18n.T("common.dragon-gear"),dragonGear.gameObject);
		navigation.AddPage("Gear",DI18n.T("common.dragon-gear"),null);
		
		// The detail page drives this page's upgrade slider.
		dragonDetail.upgradeIndicator = upgradeIndicator;
		navigation.ButtonSelected += OnNavigationButtonSelected;
		// The name input starts hidden; ShowInputName swaps it with the name label.
		inputDragonName.gameObject.SetActive(false);
	}
	
	void OnDestroy()
	{
		Utils.UnloadUITexture (dragonBG);
		Utils.UnloadUITexture (eggIco);
	}
	
	public object Data
	{
		get{return data;}
		set
		{
			data = value;
			dragonDetail.Data = value;	
		}
	}
	
	private void OnNavigationButtonSelected(object target, GeneralEventArgs args)
	{
		int index = (int)args.body;
		// Clicking an unselected tab opens it in both the panel and the bar and raises OnOpenPanel
		// with the index. Clicking the already selected tab closes all tabs.
		if (!navigation.IsSelected(index))
		{		
			tabPanel.OpenPageAt(index, null);
			navigation.OpenPageAt(index, null);
			if(OnOpenPanel != null)
			{
				OnOpenPanel(this, new GeneralEventArgs(index));
			}
		}
		else
		{
			tabPanel.CloseAll();
			navigation.UnCheckAllButton();
		}
	}
	public void CloseAllTab()
	{
		tabPanel.CloseAll();
		navigation.UnCheckAllButton();
	}
	private void OnEditName()
	{
		// Raised without a null check, so a handler must be attached before this runs.
		OnChangeDragonName(this,EventArgs.Empty);
	}
	
	public string DragonName
	{
		set
		{
			lDragonName.text = value;
			// Realigns the title because the width of the name has changed.
			AlignTitle();
		} 
	}

	
	
	public void Open()
	{
		if(OpeningComplete != null)
		{
			OpeningComplete(this,EventArgs.Empty);
		}
	}	
	
	public void SpeedUpDragonRecovery()
	{
		if(OnSpeedUp != null)
		{
			OnSpeedUp(this,EventArgs.Empty);	
		}
	}
	
	public bool ShowInputName
	{
		get
		{
			return inputDragonName.gameObject.activeInHierarchy;
		}
		set
		{
			// Acts only when the state changes. AlignTitle runs before the swap, while the name
			// label is still in its previous state.
			if(value != inputDragonName.gameObject.activeInHierarchy)
			{
				AlignTitle();
				inputDragonName.gameObject.SetActive(value);
				lDragonName.gameObject.SetActive(!value);
			}
		}
	}
	
	public void AlignTitle()
	{		
		// Adds the widths of the level and name labels plus a gap of 30, then places the name so
		// the pair is centred on a span 640 wide. The level label and the input start right after
		// the name. Example: widths 100 and 200 give edge 330, name x 155 and level x 355.
		float edge = Utils.Size(lDragonLevel ).x + Utils.Size(lDragonName).x + 30;
		Vector3 pos = lDragonLevel.transform.localPosition;
		pos.x = (640f - edge)/2;
		lDragonName.transform.localPosition = pos; 
		float off =  lDragonName.transform.localPosition.x + Utils.Size(lDragonName).x ;
		pos = lDragonLevel.transform.localPosition;
		pos.x = off; 
		lDragonLevel.transform.localPosition = pos;
		pos = inputDragonName.transform.localPosition;
		pos.x = off;
		inputDragonName.transform.localPosition = pos; 
	}
	
	private void ClickEgg()
	{
		if(OnClickEgg != null)
		{
			OnClickEgg(this, EventArgs.Empty);
		}
	}

	public int Level
    {
        set
        {
            // Example: level 5 shows " (", the translated abbreviation, " 5)".
            lDragonLevel.text = " (" + DI18n.T( "common.level-abbreviation" ) + " " + value.ToString() + ")";
        }
    }
	public void Close()
	{
		
	}
}

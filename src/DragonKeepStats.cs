/*
 * Shows a dragon's stat rows for a chosen level, lets the player step that level with arrow
 * buttons, and starts an upgrade. SetData is the entry point: it stores the dragon, sets the shown
 * level to the dragon's current level, fills the rows through UpdateAttr and sets up the upgrade
 * item counter and button. The arrow handlers move the shown level between 1 and the template
 * count, repaint through UpdateAttr and then raise OnUpdateAttrHandler. UpdateAttr reads the
 * stored dragon, so SetData must run with a dragon before any arrow click.
 */
using System;
using UnityEngine;
using KBN.DataTable;
using PrivetorUtilities;

public class DragonKeepStats : MonoBehaviour
{
    public UILabel lblAttributes;
    public UILabel lblDragonLevel;
    public UILabel lblTotalHeader;
    public UILabel lblDragonHeader;
    public UILabel lblGearsHeader;
    public UIImageButton btnUpgrade;
    public UILabel lblUpgrade;

    public UILabel lblItemNum;
    public UIImageButton btnLeft;
    public UIImageButton btnRight;

    public UILabel lblPading;
	/// <summary>
	/// Stays -1 until SetData stores the dragon's current level; after that the arrow handlers keep
	/// it between 1 and the dragon template's count.
	/// </summary>
	private int _show_level= -1;

    public event EventHandler<ListItem.ItemEventArgs> OnClickUpgradeHandler;
	public event EventHandler OnUpdateAttrHandler;

	private DragonDetailsVO dragonDetails;

	public int show_level
	{
		get{ return _show_level;}
	}
	/// <summary>
	/// Set by each UpdateAttr call, so arrow clicks repaint with the same realm layout SetData
	/// used.
	/// </summary>
	private bool isNewRealm;
    public DragonPropertiesItem lifeItem;

    public DragonPropertiesItem defenseItem;
    public DragonPropertiesItem meleeItem;
    public DragonPropertiesItem rangedItem;
    public DragonPropertiesItem rangeItem;
    public DragonPropertiesItem speedItem;
    public DragonPropertiesItem loadItem;
    public DragonPropertiesItem powerItem;

    public UISprite itemIco;

    public void Awake()
    {
        lblAttributes.text = DI18n.T("common.profile");
        lblTotalHeader.text = DI18n.T("common.total");
        lblDragonHeader.text = DI18n.T("common.dragon");
        lblGearsHeader.text = DI18n.T("common.gears");
        lifeItem.lblPropertiesName.text = DI18n.T("common.life") + ": ";
        defenseItem.lblPropertiesName.text = DI18n.T("common.defense") + ": ";
        meleeItem.lblPropertiesName.text = DI18n.T("common.melee-attack") + ": ";
        rangedItem.lblPropertiesName.text = DI18n.T("common.ranged-attack") + ": ";
        rangeItem.lblPropertiesName.text = DI18n.T("common.ranged") + ": ";
        speedItem.lblPropertiesName.text = DI18n.T("common.speed") + ": ";
        loadItem.lblPropertiesName.text = DI18n.T("common.load") + ": ";
        powerItem.lblPropertiesName.text = DI18n.T("common.power") + ": ";
        propertiesAdvGroup.Init();

        lblUpgrade.text = DI18n.T("dialogs.troopupgrade.btnupgrade");
        // Lets the counter's colour tags, such as [ff0000], show as colours instead of literal
        // text.
        lblItemNum.supportEncoding = true;

    }

    public GameObject propertiesGroup;
    public DragonPropertiesAdvItemList propertiesAdvGroup;
    
    public void HidePropertiesHeader()
    {
        lblTotalHeader.gameObject.SetActive(false);
        lblGearsHeader.gameObject.SetActive(false);
    }

	/// <summary>
	/// A null dragon is stored before the early return and the level arrows are hidden, so a later
	/// UpdateBtnUpgrade will dereference null.
	/// </summary>
	public void SetData(DragonDetailsVO dragonDetails, bool isNewRealm)
    {
		this.dragonDetails = dragonDetails;

		if (dragonDetails == null) {
			btnLeft.gameObject.SetActive(false);
			btnRight.gameObject.SetActive(false);
			return;
		}

		_show_level = this.dragonDetails.CurrentLevel;
		UpdateAttr(show_level, isNewRealm);
        Vector3 position;
		// New-realm layout: the power row takes the load row's position, the load row and the
		// total and gear headers are hidden, and the remaining headers and the row group move to
		// fixed coordinates.
		if(isNewRealm){
			position = loadItem.transform.localPosition;
			powerItem.transform.localPosition = position;
			loadItem.gameObject.SetActive(false);
			lblTotalHeader.gameObject.SetActive(false);
			lblGearsHeader.gameObject.SetActive(false);

			position = lblAttributes.transform.localPosition;
			position.x = 182f;
			lblAttributes.transform.localPosition = position;
			position = lblDragonHeader.transform.localPosition;
			position.x = 414f;
			lblDragonHeader.transform.localPosition = position;

			position = propertiesGroup.transform.localPosition;
			position.x = 86;
			position.y = -111;
			propertiesGroup.transform.localPosition = position; 
		}
        string itemName = this.dragonDetails.UpgradeItemName;

        // With no upgrade item name, the whole upgrade area is hidden (button, icon, counter and
        // its padding label) and the button state is not evaluated.
        if (string.IsNullOrEmpty(itemName)){
            btnUpgrade.gameObject.SetActive(false);
			itemIco.gameObject.SetActive(false);
			lblItemNum.gameObject.SetActive(false);
			lblPading.gameObject.SetActive(false);

		}else{
            int num = PlayerProxy.Instance.PlayerVO.GetItemQuantity(itemName);
			// The counter always shows against a need of one: 3 items gives a white 3/1, and 0
			// items gives a red 0 followed by a white /1.
			if(num >= 1){
				lblItemNum.text = "[ffffff]" + num.ToString() + "/1";
			}else{
				lblItemNum.text = "[ff0000]" + num.ToString() + "[ffffff]/1";
			}
            itemIco.spriteName = itemName.ToLower();

            itemIco.gameObject.SetActive(true);
            btnUpgrade.gameObject.SetActive(true);
			UpdateBtnUpgrade();
			lblItemNum.gameObject.SetActive(true);
			lblPading.gameObject.SetActive(true);
		}
	}

	public void UpdateBtnUpgrade(){
		// The button is enabled once experience reaches the threshold: 500 of 500 enables it, and
		// 499 of 500 disables it.
		if (dragonDetails.CurrentExp >= dragonDetails.TotalExp) {
			btnUpgrade.isEnabled = true;
        } else {
			btnUpgrade.isEnabled = false;
		}
	}
	
	public void UpdateAttr(int level, bool isNewRealm)
	{
		this.isNewRealm = isNewRealm;
		DragonDetailsVO d = dragonDetails;

		lifeItem.UpdateUI( d.Life(level));
		defenseItem.UpdateUI( d.Defense(level));
		meleeItem.UpdateUI( d.Melee(level));
		rangedItem.UpdateUI( d.Ranged(level));
		rangeItem.UpdateUI( d.Range(level));
		speedItem.UpdateUI( d.Speed(level));
		loadItem.UpdateUI( d.Load(level));
		powerItem.UpdateUI( d.Power(level));

        // The advanced list reports whether it has anything to show, and the layout below depends
        // on that answer.
        bool needUI = propertiesAdvGroup.UpdateUI(d, level);
        
        if (needUI)
        {
            Bounds bd = NGUIMath.CalculateRelativeWidgetBounds(propertiesGroup.transform, propertiesGroup.transform, false);
            Vector3 pos = propertiesAdvGroup.transform.localPosition;
            // Places the advanced list 2 units below the bottom of the basic row group, using the
            // group's measured height; a group at y -111 that is 300 tall puts the list at y -413.
            pos.y = propertiesGroup.transform.localPosition.y - bd.size.y - 2f;
            propertiesAdvGroup.transform.localPosition = pos;
            // With the advanced list showing, the upgrade button and the item counter's parent sit
            // 167 units lower than in the else branch.
            btnUpgrade.transform.transform.localPosition = new Vector3(208f, -468, -1);
            lblItemNum.transform.parent.localPosition = new Vector3(102, 87, -1);
        }
        else
        {
            btnUpgrade.transform.transform.localPosition = new Vector3(208, -301, -1);
            lblItemNum.transform.parent.localPosition = new Vector3(102, 254, -1);
        }

        if (isNewRealm)
		{
			lifeItem.HideTotalAndArmor();
			defenseItem.HideTotalAndArmor();
			meleeItem.HideTotalAndArmor();
			rangedItem.HideTotalAndArmor();
			rangeItem.HideTotalAndArmor();
			speedItem.HideTotalAndArmor();
			loadItem.HideTotalAndArmor();
			powerItem.HideTotalAndArmor();

            // Power shows in the load row's place, where SetData moved it.
            powerItem.gameObject.SetActive(true);
            propertiesAdvGroup.HideTotalAndArmor();
		}

		// Both arrows are shown first; then the right arrow is hidden on the last template level,
		// or the left one on level 1.
		btnLeft.gameObject.SetActive(true);
		btnRight.gameObject.SetActive(true);
		if(level == d.template.Count){
			btnRight.gameObject.SetActive(false);
		}
		else if(level == 1){
			btnLeft.gameObject.SetActive(false);
		}
		// Only the dragon's actual level is tagged as current, in both the level label and the
		// total header.
		if(d.CurrentLevel == level){
			lblDragonLevel.text = DI18n.T("common.level-abbreviation")+level+"(" + DI18n.T("dialogs.troopupgrade.currentlv")+ ")";
			lblTotalHeader.text = DI18n.T("common.total") + "(" + DI18n.T("dialogs.troopupgrade.currentlv") + ")";
		}else{
			lblDragonLevel.text = DI18n.T("common.level-abbreviation")+level;
			lblTotalHeader.text = DI18n.T("common.total");
		}
    }

	public void OnClickRight()
	{
		// Steps only while the next level stays within the template count, and raises the listener
		// after the rows are repainted.
		if(_show_level+1<= dragonDetails.template.Count){
			_show_level++;
			UpdateAttr(_show_level, isNewRealm);
			OnUpdateAttrHandler(this, EventArgs.Empty);
		}
	}

	public void OnClickLeft()
	{
		if(_show_level-1 > 0){
			_show_level--;
			UpdateAttr(_show_level, isNewRealm);
			OnUpdateAttrHandler(this, EventArgs.Empty);
		}
	}

    public void OnClickUpgrade()
    {
        if (OnClickUpgradeHandler!=null)
        {
            // Sends the stored dragon with a quantity of 1 to any upgrade listener.
            OnClickUpgradeHandler(this, new ListItem.ItemEventArgs(dragonDetails, 1));
        }
    }
}

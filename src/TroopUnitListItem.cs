/*
 * Drives one list row where the player picks how many of one troop type to send, keeping a text
 * input, a slider and the bound SelectedTroopsVO's you_want in step. Assigning Data (or calling
 * UpdateContent) fills the labels and sets maxNum. After that, typing, dragging and the max button
 * each clamp the count, write it back, send ReCalcRubies up the hierarchy and raise sliderChange.
 * When one control updates the other, the code clears the slider's functionName or the input's
 * OnChanged for that moment so the change does not echo back.
 */
using UnityEngine;
using PureMVC.Patterns;
using System;
using System.Collections.Generic;
using PrivetorUtilities;
using adv;

public class TroopUnitListItem : ListItem
{
	public static string TypeName = "TroopUnitListItem";
    public UIImageButton btnMax;
    public UILabel lblAvailable;
    public UISlider sliderAdjuster;
    public UILabel lblTroopNameText;
    public UILabel lblLevel;
    public UILabel lblTier;
    public TroopType troopType;
    public UIInput inputTroopNum;
    public LoadTexture spUnitIcon;
    public UILabel maxLabel;
	public UILabel troopAdvLv;
	public UISprite troopAdvSprite;
	public TroopLevelStar troopLevelStar;
    public string type;
	/// <summary>
	/// Upper bound for the count. It comes from max_limit in Data or from the owned count in
	/// UpdateContent; zero makes the slider sit at 0 rather than divide.
	/// </summary>
	public long maxNum;
	private SelectedTroopsVO troopVO;
    public SelectTroopsList owner;
    public override string Type
    {
        get
        {
            return TypeName;
        }
    }
    public override object Data
    {
        set
        {
            rowData = value;
            troopVO = rowData as SelectedTroopsVO;
            // maxNum is stored before SetData moves the slider, so any slider callback fired there
            // already sees the new limit.
            maxNum = troopVO.max_limit;
            SetData(rowData as SelectedTroopsVO);
        }
        get
        {
            return rowData;
        }
    }
    public event EventHandler<EventArgs> sliderChange;
    public event EventHandler<OnMaxEventArgs> onMaxValue;
    private DialogsProxy dlgProxy;

    /// <summary>
    /// Carries the limit and troop type to onMaxValue handlers. FinalNum and FinalPerc only receive
    /// copies of the ref arguments, so handlers must write their answer into these fields for the
    /// caller to read it.
    /// </summary>
    public class OnMaxEventArgs : EventArgs
    {
        private long maxNum;
        private string type;
        public long FinalNum;
        public float FinalPerc;
        public OnMaxEventArgs(long maxNum, string type, ref long finalNum, ref float finalPerc)
        {
            this.maxNum = maxNum;
            this.type = type;
            this.FinalNum = finalNum;
            this.FinalPerc = finalPerc;
        }
        public long MaxNum
        {
            get { return this.maxNum; }
        }
        public string Type
        {
            get { return this.type; }
        }
    }
    public void Awake()
    {
        this.inputTroopNum.OnChanged = OnInputChanged;
        UIButtonMessage buttonMsg = this.btnMax.gameObject.AddComponent<UIButtonMessage>();
        buttonMsg.target = this.gameObject;
        buttonMsg.functionName = "OnMaxButtonPressed";
        buttonMsg.trigger = UIButtonMessage.Trigger.OnClick;
        sliderAdjuster.eventReceiver = this.gameObject;
        sliderAdjuster.functionName = "OnSliderChange";
        inputTroopNum.eventReceiver = this.gameObject;
        inputTroopNum.OnChanged = this.OnInputChanged;
        maxLabel.text = PrivetorUtilities.DI18n.T("common.max");

		// The available label sits lower (-69) when the tier label is shown, and at -40 when it is
		// hidden.
		lblAvailable.transform.localPosition = new Vector3(163, (ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.TROOP_TIER) ? -69 : -40), -3);
		
		lblTier.gameObject.SetActive(ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.TROOP_TIER));
		troopType.gameObject.SetActive(true);

		// troopType was just activated, so this holds whenever tiers are off, and the type badge
		// then takes the hidden tier label's place.
		if(!lblTier.gameObject.activeSelf && troopType.gameObject.activeSelf)
		{
			troopType.transform.position = lblTier.transform.position;
		}
	}



    /// <summary>
    /// Clamps typed text into 0..maxNum and mirrors it on the slider. For example, with maxNum 50,
    /// typing "75" gives 50 and a slider value of 1.0. Non-numeric text such as "5a" after "5"
    /// reverts to "5", and num becomes 5 from the previous text.
    /// </summary>
    public void OnInputChanged(UIInput input, string prevstr, string curstr)
    {
		long num = 0;
		if (string.IsNullOrEmpty(curstr))
        {
			inputTroopNum.text = "0";
        }
		else if (long.TryParse(curstr, out num))
		{
			if (num > maxNum)
				num = maxNum;
			else if (num < 0)
				num = 0;
			input.text = num + string.Empty;
		}
		else if (long.TryParse(prevstr, out num) || string.IsNullOrEmpty(prevstr))
		{
			input.text = prevstr;
		}
		else
        {
            input.text = "0";
		}

		// Muting the slider's callback stops OnSliderChange from rewriting the text and raising
		// sliderChange a second time.
		string tempName = this.sliderAdjuster.functionName;
		sliderAdjuster.functionName = null;
		if (maxNum == 0) {
			sliderAdjuster.sliderValue = 0;
		} else {
				sliderAdjuster.sliderValue = (float)num / (float)maxNum;
			}
		sliderAdjuster.functionName = tempName;
		
		//update data count
		if (troopVO != null) {
			troopVO.you_want = (int)num;
		}
		
		//dealing with resource remain
        base.gameObject.SendMessageUpwards("ReCalcRubies", SendMessageOptions.DontRequireReceiver);

		if(sliderChange  != null){
			sliderChange(this, EventArgs.Empty);	
		}

    }
	/// <summary>
	/// Moves the slider to full, then lets the owner list or onMaxValue subscribers decide the real
	/// count, then syncs the input, the VO and the cost.
	/// </summary>
	protected virtual void OnMaxButtonPressed()
    {
        SelectTroopsList list = this.owner;

		long finalNum = 0;
		float finalPerc = 1.0f;
		// Handlers are detached while the slider jumps to 1, so listeners get one sliderChange
		// only after the final value is settled.
		if (sliderChange != null)
		{
			Delegate[] delList = sliderChange.GetInvocationList();
			foreach (Delegate del in delList)
				sliderChange -= del as EventHandler<EventArgs>;
			
			sliderAdjuster.sliderValue = finalPerc;
			
			foreach (Delegate del in delList)
				sliderChange += del as EventHandler<EventArgs>;
		}
		else
		{
			sliderAdjuster.sliderValue = finalPerc;
		}
		
		OnMaxEventArgs maxArgs = new OnMaxEventArgs(this.maxNum, this.type, ref finalNum, ref finalPerc);
		
        // With no owner and no onMaxValue subscriber, the full-slider state set above stands.
        if (list == null)
        {
			if (this.onMaxValue != null)
			{
				this.onMaxValue(this, maxArgs);
				inputTroopNum.text = maxArgs.FinalNum.ToString();
				sliderAdjuster.sliderValue = maxArgs.FinalPerc;
			}
        }
        else
        {
            // The owner writes finalNum and finalPerc through ref. Both controls are then set with
            // their callbacks muted so neither re-enters this flow.
            list.OnMaxButtonPressed(this.maxNum, this.type, ref finalNum, ref finalPerc);

            inputTroopNum.OnChanged = null;
            inputTroopNum.text = finalNum.ToString();
            inputTroopNum.OnChanged = this.OnInputChanged;
            string tempName = this.sliderAdjuster.functionName;
            this.sliderAdjuster.functionName = null;
            this.sliderAdjuster.sliderValue = finalPerc;
            this.sliderAdjuster.functionName = tempName;
        }

		if (this.sliderChange != null)
		{
			sliderChange (this, EventArgs.Empty);
		}

        // A full slider always shows the whole limit, whatever finalNum was.
        if (this.sliderAdjuster.sliderValue == 1)
        {
            this.inputTroopNum.text = maxNum.ToString();
        }
		
		//update data count
		if (troopVO != null) {
			// Read back from the input text after every path above has settled it.
			troopVO.you_want = CurrentNum;
		}
		
		//dealing with resource remain
        base.gameObject.SendMessageUpwards("ReCalcRubies", SendMessageOptions.DontRequireReceiver);

    }
    /// <summary>
    /// Converts the slider fraction to a count. Convert.ToInt64 rounds to nearest with ties to
    /// even: 0.25 × 10 = 2.5 gives 2, while 0.35 × 10 = 3.5 gives 4.
    /// </summary>
    public void OnSliderChange()
    {
		long num = Convert.ToInt64(sliderAdjuster.sliderValue * maxNum);
		this.inputTroopNum.text = (num > maxNum ? maxNum.ToString() : num.ToString());
		
		//update data count
		if (troopVO != null) {
			troopVO.you_want = (int)num;
			//keep the wanted count within the limit
			if(troopVO.you_want > troopVO.max_limit)
			{
				troopVO.you_want = troopVO.max_limit;
			}	
		}
		
		//dealing with resource remain
        base.gameObject.SendMessageUpwards("ReCalcRubies", SendMessageOptions.DontRequireReceiver);
		
		//broadcast sliderChange event
		if (sliderChange!=null) {
			sliderChange(this, EventArgs.Empty);	
		}
    }
    #region Protected Methods

	private void SetData(SelectedTroopsVO unit)
    {
		int tempNum= unit.you_want;
		// For example, you_want 30 with max_limit 120 gives a slider value of 0.25.
		sliderAdjuster.sliderValue = unit.max_limit == 0 ? 0f : (float)unit.you_want / (float)unit.max_limit;
        if (SelectMarchTypeContent.selected == MarchType.TROOP_UPDATING)
        {
            this.inputTroopNum.text = tempNum + string.Empty;
        }
        else
        {
            this.inputTroopNum.text = unit.you_want+"";
        }

        // The localisation key is built from the lowercased troop name.
        StringFormatter.FormatTextFieldString(this.lblTroopNameText, DI18n.T("troops." + unit.troop_name.ToLower() + ".name"));
        PrivetorUtilities.Utils.Trunk(this.lblTroopNameText, 160);

		TroopUpgradeProxy proxy = ApplicationFacade.Instance.RetrieveProxy("TroopUpgradeProxy") as TroopUpgradeProxy;
		int level = proxy.GetTroopLevelInfoByTroopType(unit.troop_name);
		// Level 0 leaves the label empty; otherwise the label shows a space, the abbreviation and
		// the number.
		lblLevel.text = level == 0 ? string.Empty : " " + PrivetorUtilities.DI18n.T("common.level-abbreviation") + level.ToString();
		lblLevel.color = NGUITools.ParseColor(TroopConstants.ColorByLv(level), 0);
		//show level

		AddTroopAdv (unit.troop_name);

        TroopManifestVO totalVO = ManifestProxy.manifestVO.GetTroopManifestVO(unit.troop_name);
        // With no manifest entry, the tier label keeps whatever text it had before.
        if (totalVO != null)
        {
            lblTier.text = TroopTierVO.KeyName + totalVO.tier;
        }
        if (totalVO != null && !string.IsNullOrEmpty(totalVO.battle_type))
        {
			troopType.SetType(totalVO.battle_type, false);
			troopType.gameObject.SetActive(true);
			// Links the labels only when the tier label is on screen.
			if(lblTier.gameObject.activeSelf)
				PrivetorUtilities.Utils.ConnectLabel(this.lblTier,this.troopType.lblName);
		}
        else
        {
			troopType.gameObject.SetActive(false);
		}

		troopLevelStar.SetStarCount(TroopConstants.LevelToStar(level));
		
        spUnitIcon.spriteName = unit.troop_name.ToLower();
        lblAvailable.text = DI18n.T("dialogs.general.available") + " : " + PrivetorUtilities.Utils.FormattedNumber(unit.max_limit);
    }

	/// <summary>
	/// Shows or hides the advancement badge and places the name, badge and level in one line. For
	/// example, adv_lv 7 shows "8" with sprite troop_quanlity_2, because 7 / 5 + 1 = 2; adv_lv
	/// values 0 to 4 use index 1.
	/// </summary>
	private void AddTroopAdv(string troop_name)
	{
		TroopUpgradeProxy proxy = ApplicationFacade.Instance.RetrieveProxy("TroopUpgradeProxy") as TroopUpgradeProxy;

		TroopAdv adv = proxy.GetTroopAdvAttr(troop_name);
		if (adv == null) {
			troopAdvLv.transform.parent.gameObject.SetActive(false);
			// With no badge, the name and level are realigned by the helper instead.
			TroopConstants.AlignText(new List<UILabel>(){lblTroopNameText, lblLevel}, 1, 0, 0);
		} else {
			troopAdvLv.transform.parent.gameObject.SetActive(true);

			troopAdvLv.text = (adv.adv_lv+ 1).ToString();

			int qualityIndex = adv.adv_lv / 5 + 1;
			troopAdvSprite.spriteName = "troop_quanlity_" + qualityIndex.ToString ();
			
			float x1 = PrivetorUtilities.Utils.Size (lblTroopNameText).x;
			float x2 = lblTroopNameText.transform.localPosition.x;
			Vector3 vec = troopAdvLv.transform.parent.localPosition;
			// The badge starts at the name label's right edge, and the level label sits 30 units
			// further right.
			vec.x = x2 + x1;
			troopAdvLv.transform.parent.localPosition = vec;
			
			Vector3 vec1 = lblLevel.transform.localPosition;
			vec1.x = vec.x + 30;
			lblLevel.transform.localPosition = vec1;
		}
	}
	
	public DialogsProxy DlgProxy
	{

        get
        {
            // Looked up once on first use and then cached.
            return dlgProxy == null ? dlgProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy : dlgProxy;
        }
    }
	
	/// <summary>
	/// Fills the row from a type, title and owned count without a VO, so troopVO is left as it was.
	/// The input restarts at 0.
	/// </summary>
	public void UpdateContent(string type, string titleString, long num)
    {
        spUnitIcon.spriteName = type.ToLower();
		StringFormatter.FormatTextFieldString(this.lblTroopNameText, titleString);
		PrivetorUtilities.Utils.Trunk(this.lblTroopNameText, 160);

		TroopUpgradeProxy proxy = ApplicationFacade.Instance.RetrieveProxy("TroopUpgradeProxy") as TroopUpgradeProxy;
		int level = proxy.GetTroopLevelInfoByTroopType(type);
		lblLevel.text = level == 0 ? string.Empty : " " + PrivetorUtilities.DI18n.T("common.level-abbreviation") + level.ToString();
		lblLevel.color = NGUITools.ParseColor(TroopConstants.ColorByLv(level), 0);

		AddTroopAdv (type);

		troopLevelStar.SetStarCount(TroopConstants.LevelToStar(level));
        TroopManifestVO totalVO = ManifestProxy.manifestVO.GetTroopManifestVO(type);
		if (totalVO != null)
		{
			lblTier.text = TroopTierVO.KeyName + totalVO.tier;
		}
		lblAvailable.text = PrivetorUtilities.DI18n.T("common.owned") + ": " + PrivetorUtilities.Utils.NumSimlify2(num);

        // For a spy troop in a spy march, the slider starts at one unit's share; with 4 owned that
        // is 0.25.
        if (type == "Spy" && SelectMarchTypeContent.selected.ToString() == "spy")
        {
            this.sliderAdjuster.sliderValue = 1 / float.Parse(num.ToString());
        }
        else
        {
            this.sliderAdjuster.sliderValue = 0;
        }
        this.inputTroopNum.text = "0";
        this.maxNum = num;
        this.type = type;
        if (totalVO != null && !string.IsNullOrEmpty(totalVO.battle_type))
        {
			troopType.SetType(totalVO.battle_type, false);
			troopType.gameObject.SetActive(true);
			if(lblTier.gameObject.activeSelf)
				PrivetorUtilities.Utils.ConnectLabel(this.lblTier,this.troopType.lblName);
		}
        else
        {
			troopType.gameObject.SetActive(false);
		}
	}
	
	public int CurrentNum
	{
		// Parses the input text, so the text must hold a whole number in int range.
		get
		{
			return Convert.ToInt32(this.inputTroopNum.text);
		}
		set
		{
			this.inputTroopNum.text = value.ToString();
			// Maps the count onto the slider, treating a zero limit as 1. For example, 5 of 20
			// gives 0.25.
			this.sliderAdjuster.sliderValue = (float)value / (float)(this.maxNum == 0 ? 1 : this.maxNum);
		}
	}
	
	public long CurrentResourceNum
	{
		get
		{
			// Same text as CurrentNum, read as a long.
			return Convert.ToInt64(this.inputTroopNum.text);	
		}
	}

    #region Mono Callbacks

    #endregion
    #endregion
}

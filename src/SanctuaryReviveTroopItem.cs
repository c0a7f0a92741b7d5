/*
 * Drives one list row for choosing how many troops of one type to revive. Assigning Data stores a
 * SelectedSanctuaryTroopsVO, derives the cap maxNum from it and fills the labels, slider and text
 * box through SetData. The text box, the slider and the max button then stay in step: each handler
 * rewrites the other control, stores the count in the VO's you_want, sends ReCalcRubies up the
 * hierarchy and raises sliderChange. Awake wires the slider and the button by method name, so
 * those handlers must keep their names.
 */
using UnityEngine;
using System;
using PrivetorUtilities;



public class SanctuaryReviveTroopItem : ListItem
{
    public UIImageButton btnMax;
    public UILabel lblTroopNum;
    public UILabel lblCurRevive;
    public UISlider sliderAdjuster;
    public UILabel lblTroopNameText;
    public UILabel lblLevel;
    public UIInput inputTroopNum;
    public LoadTexture spUnitIcon;
    public TroopLevelStar troopLevelStar;
    public string type;
    /// <summary>
    /// Upper bound for the count; set from the VO in the Data setter, or directly by UpdateContent.
    /// </summary>
    public long maxNum;
    public event EventHandler<EventArgs> sliderChange;
    private SelectedSanctuaryTroopsVO troopVO;
    private DialogsProxy dlgProxy;
    public override object Data
    {
        get
        {
            return data;
        }
        set
        {
            data = value;
            troopVO = data as SelectedSanctuaryTroopsVO;
            // The cap is the smaller of the two limits, so max_limit 50 and reviveLimit 30 give
            // maxNum 30. It is set before SetData, which divides by it.
            maxNum = troopVO.reviveLimit > troopVO.max_limit? troopVO.max_limit:troopVO.reviveLimit;
            SetData(data as SelectedSanctuaryTroopsVO);
        }
    }


    public void Awake()
    {
        inputTroopNum.OnChanged = OnInputChanged;
        UIButtonMessage button = btnMax.gameObject.AddComponent<UIButtonMessage>();
        button.target = gameObject;
        button.functionName = "OnMaxButtonPressed";
        button.trigger = UIButtonMessage.Trigger.OnClick;
        
        sliderAdjuster.eventReceiver = gameObject;
        sliderAdjuster.functionName = "OnSliderChange";
        
        inputTroopNum.eventReceiver = gameObject;
        inputTroopNum.OnChanged = new Action<UIInput, string, string>(this.OnInputChanged);
    }

    public void OnInputChanged(UIInput input, string prevstr, string curstr)
    {
        // Stays 0 when the text is empty, or when neither the new nor the previous text parses, so
        // the slider and VO fall back to 0 in those cases.
        long inputNum = 0 ;
        if (string.IsNullOrEmpty(curstr))
        {
            inputTroopNum.text = "0";
        }
        else if (Int64.TryParse (curstr, out inputNum))
        {
            // Clamps typed values into 0..maxNum: with maxNum 30, typing 45 is rewritten as 30.
            if (inputNum > maxNum)
                inputNum = maxNum;
            else if (inputNum < 0)
                inputNum = 0;

            // Writing the parsed number back also normalizes the text, so 007 becomes 7.
            input.text = inputNum + string.Empty;
        }
        else if (Int64.TryParse(prevstr, out inputNum) || string.IsNullOrEmpty(prevstr))
        {
            input.text = prevstr;
        }
        else
        {
            input.text = "0";
        }

        string curSelectedfunctionName = sliderAdjuster.functionName;
        // Clearing functionName while the value is set keeps the slider from calling
        // OnSliderChange back, so the two handlers do not feed each other; the name is restored
        // right after.
        sliderAdjuster.functionName = null;
        if(maxNum == 0)
        {
            sliderAdjuster.sliderValue = 0;
        }
        else
            sliderAdjuster.sliderValue = (float)inputNum / maxNum;
        sliderAdjuster.functionName = curSelectedfunctionName;

        if(troopVO != null)
        {
            troopVO.you_want = (int)inputNum;
        }
        gameObject.SendMessageUpwards("ReCalcRubies",SendMessageOptions.DontRequireReceiver);
        
        if (sliderChange != null)
            sliderChange(this, EventArgs.Empty);
    }

    /// <summary>
    /// Fills the row to its cap. The VO and the text box both get maxNum, which is the smaller of
    /// max_limit and reviveLimit.
    /// </summary>
    protected virtual void OnMaxButtonPressed()
    {
        sliderAdjuster.sliderValue = 1;

        if (sliderChange != null)
            sliderChange(this, EventArgs.Empty);

        // The text is written only when the slider still reads exactly 1 at this point.
        if (sliderAdjuster.sliderValue == 1)
            inputTroopNum.text = maxNum.ToString();

        if(troopVO != null)
        {
            troopVO.you_want = (int)maxNum;
        }
        gameObject.SendMessageUpwards("ReCalcRubies",SendMessageOptions.DontRequireReceiver);
    }


    public void OnSliderChange()
    {
        // Converts the slider fraction to a count, rounding to the nearest whole number: 0.4 of a
        // cap of 7 is 2.8, which gives 3.
        long num = Convert.ToInt64(sliderAdjuster.sliderValue * maxNum);
        inputTroopNum.text = (num > maxNum? maxNum: num).ToString();

        if(troopVO != null)
        {
            troopVO.you_want = (int)num;
            // The VO value is clamped to max_limit, while the text box is clamped to maxNum.
            if(troopVO.you_want > troopVO.max_limit)
            {
                troopVO.you_want = troopVO.max_limit;
            }
        }
        gameObject.SendMessageUpwards("ReCalcRubies",SendMessageOptions.DontRequireReceiver);

        if (sliderChange != null)
            sliderChange(this, EventArgs.Empty);
    }
    
    private void SetData(SelectedSanctuaryTroopsVO unit)
    {
        long train_amount = unit.you_want;
        // The slider is scaled by maxNum; a cap of 0 divides by 1 instead, so the slider never gets NaN.
        sliderAdjuster.sliderValue = (float)unit.you_want / (maxNum == 0 ? 1 : (float)maxNum);
        if (SelectMarchTypeContent.selected == MarchType.TROOP_UPDATING)
        {
            inputTroopNum.text = train_amount.ToString() + string.Empty;
        }
        else
        {
            inputTroopNum.text = unit.you_want.ToString() + string.Empty;
        }
        // The name comes from a translation key built from the lowercased troop_name and is then
        // trimmed by Utils.Trunk with 160.
        StringFormatter.FormatTextFieldString(lblTroopNameText, DI18n.T("troops." + unit.troop_name.ToLower() + ".name"));
        Utils.Trunk(lblTroopNameText, 160);
        
        var proxy = ApplicationFacade.Instance.RetrieveProxy("TroopUpgradeProxy") as TroopUpgradeProxy;
        int lv = proxy.GetTroopLevelInfoByTroopType(unit.troop_name);
        // Level 0 leaves the level label empty; the level also sets the label's colour and the
        // star count.
        lblLevel.text = lv == 0 ? string.Empty : " " + DI18n.T("common.level-abbreviation") + lv.ToString();
        lblLevel.color = NGUITools.ParseColor(TroopConstants.ColorByLv(lv), 0);
        TroopConstants.AlignText(new System.Collections.Generic.List<UILabel> { lblTroopNameText, lblLevel }, 1);
        troopLevelStar.SetStarCount(TroopConstants.LevelToStar(lv));

        spUnitIcon.spriteName = unit.troop_name.ToLower();
        // Owned shows max_limit and available shows reviveLimit, the two values whose minimum is
        // maxNum.
        lblTroopNum.text =  DI18n.T("common.owned") + " : " + unit.max_limit.ToString();
        lblCurRevive.text = DI18n.T("common.available") + " : " + unit.reviveLimit.ToString();
        type = unit.troop_name;
    }
    
    #region Debug

    public DialogsProxy DlgProxy
    {
        get
        {
            // Fetches the dialogs proxy on first use and caches it; a null result is fetched again
            // on the next read.
            return dlgProxy == null ? dlgProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy : dlgProxy;
        }
    }

    /// <summary>
    /// Fills the row from a type, a title and a cap without a VO: the text box is reset to 0 and
    /// maxNum is set, but troopVO and the slider are left as they were.
    /// </summary>
    public void UpdateContent(string type, string titleString, long num)
    {
        spUnitIcon.spriteName = type.ToLower();
        StringFormatter.FormatTextFieldString(lblTroopNameText, titleString);
        Utils.Trunk(lblTroopNameText, 160);
        var proxy = ApplicationFacade.Instance.RetrieveProxy("TroopUpgradeProxy") as TroopUpgradeProxy;
        int lv = proxy.GetTroopLevelInfoByTroopType(type);
        lblLevel.text = lv == 0 ? string.Empty : " " + DI18n.T("common.level-abbreviation") + lv.ToString();
        lblLevel.color = NGUITools.ParseColor(TroopConstants.ColorByLv(lv), 0);
        TroopConstants.AlignText(new System.Collections.Generic.List<UILabel> { lblTroopNameText, lblLevel }, 1);
        troopLevelStar.SetStarCount(TroopConstants.LevelToStar(lv));
        inputTroopNum.text = "0";
        maxNum = num;
        this.type = type;
    }

    #endregion

    #region public Accessors
    // We need current troop amount 
    public long CurrentNum
    {
        // Accessor
        get
        {
            // Reads the count back from the text box, not from the VO; Convert.ToInt64 throws on
            // text that is not a whole number.
            return Convert.ToInt64(inputTroopNum.text);
        }

        set
        {
            inputTroopNum.text = Convert.ToString(value);
            sliderAdjuster.sliderValue = (float)value / (maxNum == 0 ? 1 : (float)maxNum);
        }
    }

    public long CurrentResourceNum
    {
        // Accessor
        get
        {
            return Convert.ToInt64(inputTroopNum.text);
        }
     }
    #endregion
}

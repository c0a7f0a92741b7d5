/*
 * Drives the detail page for one troop type: the header, owned count, description, base or
 * advanced stats, requirements table and training controls. UpdateContent stores the troop, fills
 * the page, then calls HideForSpecial or SetState. SetState, UpdateReqTable, the slider handler
 * and the input handler all end in SetInstantState, which rebuilds the timer, instant cost and exp
 * text from the count in inputText. The shared fields trainCount and maxToTrain decide whether
 * trainButton is enabled. Train, Dismiss and InstantTrain send the current troop and count out.
 */
using System;
using UnityEngine;
using PrivetorUtilities;
using System.Collections.Generic;

public class TroopDetail : BasicUIPage
{
	public LoadTexture				troopIcon;
    public UIDraggablePanel         dragablePanel;
	public UILabel 					title;
	public UILabel 					level;
    public UILabel tier;
    public TroopType troopType;
	public UILabel 					troopsNum;
	public UILabel 					description;
	
	public UILabel					trainLabel;
	public UILabel					maxCount;
	
	public GameObject				troopProperties;
	public GameObject				reqTable;
	public GameObject				group;
    public GameObject groupObjs;
	public UIImageButton			trainButton;
	public UIImageButton			dismissButton;
	public UIInput 					inputText;
	public UISlider					slider;
	public UILabel 					tip;
    public UILabel onlyResourcesTip;
	public UITimer 					timer;
	public TroopLevelStar			troopLevelStar;
	private TroopManifestVO 		vo;
    private adv.TroopAdv advVo;
    public ScrollView scrollView;

	/// <summary>
	/// This is the cap from GetMaxToBuild. A trainCount above it, or below zero, disables
	/// trainButton.
	/// </summary>
	private int 					maxToTrain;
    private int                     trainCount;

    public GameObject exp;
    public UILabel expCount;
    public ScrollView advScrollView;
    public TroopAdvProperties advItemList;
    public TroopProperties originTroopPro;
	
	public UIImageButton 			instantTroopButton;
	public UILabel					instantTroopLabel;
	public UILabel 					instantTroopButtonLabel;
	public GameObject 				instantTroopPanel;
	
	public event EventHandler<TroopEventArgs> 	trainHandler;
	public event EventHandler<TroopEventArgs>	instantTrainHandler;
    public DismissTroops dismissTroops;
    public PlayerVO playerVO;
    public CityDetail cityDetail;

	/// <summary>
	/// Payload for both training events: the troop, the count and, for instant training, the ruby
	/// amount, which defaults to 0.
	/// </summary>
	public class TroopEventArgs: EventArgs
	{
		public TroopEventArgs(TroopManifestVO obj, int num, int ruby=0)
		{
			this.vo				=	obj;
			this.num			=	num;
			this.ruby			=	ruby;
		}

		public TroopManifestVO 	vo;
		public int 				num;
		public int 				ruby;
	}	
    public delegate void DismissTroops(string s);
	private void Awake()
	{
		// Outside play mode no handlers are wired and reqTable is not cloned.
		if (!Application.isPlaying) return;
		    
		base.Awake();                
		                
		// NGUI's slider reports changes by sending the named method to eventReceiver, so
		// SliderChangeHandler must keep this exact name. InputChangeHandler clears eventReceiver
		// while it moves the slider.
		slider.eventReceiver=gameObject;
		slider.functionName="SliderChangeHandler";
		
		inputText.OnChanged = InputChangeHandler;

	    // The template reference is replaced by its clone, parented under the draggable panel, and
	    // all later code uses the clone.
	    reqTable = Instantiate(reqTable) as GameObject;
	    reqTable.transform.parent = dragablePanel.transform;
        // SEPARATE_POWER_FROM_PLAYER_LEVEL moves the table, group and tips lower, e.g. the table
        // sits at y -590 instead of -510. SetState repeats the tip positions because its other
        // branch moves them.
        reqTable.transform.localPosition = new Vector3(23f, ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.SEPARATE_POWER_FROM_PLAYER_LEVEL) ? -590 : -510, 0);

        group.transform.localPosition = new Vector3(0f, ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.SEPARATE_POWER_FROM_PLAYER_LEVEL) ? -467 : -380, 0);

        tip.transform.localPosition = new Vector3(320f, (ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.SEPARATE_POWER_FROM_PLAYER_LEVEL) ? -550 : -492), -6f);
        onlyResourcesTip.transform.localPosition = new Vector3(320f, (ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.SEPARATE_POWER_FROM_PLAYER_LEVEL) ? -575 : -492), -6f);

        tip.text = DI18n.T("common.requirements-not-met");
        onlyResourcesTip.text = DI18n.T("common.resources-not-met");
        trainLabel.text = DI18n.T("common.train");
        instantTroopButtonLabel.text = DI18n.T("common.instanttrain");
        scrollView = this.GetComponent<ScrollView>();

        exp.gameObject.SetActive(false);
        groupObjs.transform.localPosition = new Vector3(0f, ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.TROOP_TIER) ? -57 : 0, 0);
        tier.gameObject.SetActive(ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.TROOP_TIER));
        troopType.gameObject.SetActive(true);
	}

	private void Train()
	{
		trainHandler(this, new TroopEventArgs(vo, Convert.ToInt32(inputText.text)));
	}
   
    private void Dismiss()
    {
        dismissTroops(vo.type);
    }
   
	private void InstantTrain()
	{
        int rubies = 0;
        // rubies holds the count parsed from inputText, or 0 if that text does not parse, and is
        // passed as num. The ruby argument is parsed from instantTroopLabel, which SetInstantState
        // writes.
        int.TryParse(inputText.text, out rubies);

        instantTrainHandler(this, new TroopEventArgs(vo, rubies, Convert.ToInt32(instantTroopLabel.text)));
	}

	/// <summary>
	/// Call it with a troop to show that troop, or with no arguments to refresh the stored one.
	/// troopAdv is stored only together with a new troopManifestVO, so a refresh keeps the earlier
	/// advanced data. If nothing is stored, the call returns at once.
	/// </summary>
	public void UpdateContent(TroopManifestVO troopManifestVO = null, adv.TroopAdv troopAdv = null)
	{
        if (troopManifestVO != null)
        {
            vo = troopManifestVO;
            advVo = troopAdv;
        }

        if(vo == null)
		{
			return;
		}
		
		reqTable.gameObject.SetActive(true);
		tip.text = DI18n.T("common.requirements-not-met");
		title.text = DI18n.T("troops."+vo.type.ToLower()+".name");

        TroopUpgradeProxy troopUpgradeProxy = ApplicationFacade.Instance.RetrieveProxy("TroopUpgradeProxy") as TroopUpgradeProxy;
        int troopLevel = troopUpgradeProxy.GetTroopLevelInfoByTroopType(vo.type);
        
		// Level 0 shows no level text. Level 3 shows a space, the abbreviation and "3". AlignText
		// runs only after both texts are set.
		level.text = troopLevel == 0 ? string.Empty : " " + DI18n.T("common.level-abbreviation") + troopLevel.ToString(); 
		level.color = NGUITools.ParseColor(TroopConstants.ColorByLv(troopLevel), 0);
		TroopConstants.AlignText(new List<UILabel> { title, level }, 1, 0, 0);

        tier.text = TroopTierVO.KeyName + vo.tier;

		troopLevelStar.SetStarCount( TroopConstants.LevelToStar(troopLevel) );
		troopsNum.text = DI18n.T("common.owned")+": "+PrivetorUtilities.Utils.FormattedNumber(CityProxy.GetInstance().City.GetTroopNum(vo.type));
		
        if (ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.TROOP_TIER))
        {
            description.text = DI18n.T("troops.classic." + vo.type.ToLower() + ".description");
        }
        else
        {
            description.text = DI18n.T("troops." + vo.type.ToLower() + ".description");
        }
		troopIcon.spriteName = vo.type.ToLower();
		
        // Without advanced data the basic TroopProperties panel shows. With it, that panel is
        // hidden, troopProperties and advItemList are filled from adv_attrs, and the advanced
        // scroll view is reset to fit the new content.
        if (advVo == null)
        {
            advScrollView.transform.parent.gameObject.SetActive(false);
            originTroopPro.gameObject.SetActive(true);
            originTroopPro.UpdateContent(vo);
        }
        else
        {
            advScrollView.transform.parent.gameObject.SetActive(true);
            originTroopPro.gameObject.SetActive(false);
            troopProperties.GetComponent<TroopProperties>().UpdateContentWithAdv(vo, advVo.adv_attrs);
            advItemList.InitInTroopDetails(advVo.adv_attrs);
            advScrollView.ResetPosition();
            advScrollView.UpdateBounds();
        }	
		reqTable.GetComponent<RequirementsTable>().SetData(vo.requirementVO, CityProxy.GetInstance().City, playerVO, false, "troop");

        troopType.SetType(vo.battle_type);

		if(CityProxy.GetInstance().City.GetTroopNum(vo.type) > 0) 
        {
			dismissButton.gameObject.SetActive(true);
		}
		else
		{
			dismissButton.gameObject.SetActive(false);
		}

        exp.gameObject.SetActive(vo.training_able && ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.SEPARATE_POWER_FROM_PLAYER_LEVEL));

		// SetState gets true only when a new troop was passed in. A refresh whose instant
		// requirement still holds therefore keeps the slider, count and table, and only reruns
		// SetInstantState.
		if(vo.special)
		{
			HideForSpecial();
			scrollView.UpdateBounds();
		}
		else
		{
			SetState(troopManifestVO!=null);
            scrollView.UpdateBounds();
		}
	}
	
	/// <summary>
	/// Hides every training control and the resources tip. It then shows tip with the
	/// troops.specialtroop.tip text, passing the troop's name as the trooptype parameter.
	/// </summary>
	private void HideForSpecial() {
		trainButton.gameObject.SetActive(false);
		slider.gameObject.SetActive(false);
        timer.gameObject.SetActive(false);
		inputText.gameObject.SetActive(false);
		reqTable.gameObject.SetActive(false);
		instantTroopPanel.gameObject.SetActive(false);
        onlyResourcesTip.gameObject.SetActive(false);
		tip.gameObject.SetActive(true);
		maxCount.gameObject.SetActive(false);

        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic["trooptype"] = DI18n.T("troops."+vo.type.ToLower()+".name");
        
        tip.text = DI18n.T("troops.specialtroop.tip", dic); 
	}
	
	/// <summary>
	/// When CheckInstantTrainRequirement fails, the controls are hidden, both counts are zeroed and
	/// the tips move to y -442. When it holds and resourceChanged is true, the controls show, the
	/// count resets to 0 and maxToTrain is recomputed. When it holds and resourceChanged is false,
	/// this step changes nothing. Every path ends in SetInstantState.
	/// </summary>
	private void SetState(bool resourceChanged)
	{
        onlyResourcesTip.gameObject.SetActive(false);

		if(PlayerProxy.Instance.CheckInstantTrainRequirement(vo.requirementVO))
		{
			if(resourceChanged)
			{
                // checkRequirement can fail while the instant check passes. The slider colliders
                // are then turned off, so it takes no input, and onlyResourcesTip is shown.
                if (!PlayerProxy.Instance.checkRequirement(vo.requirementVO))
                {
                    slider.GetComponent<BoxCollider>().enabled = false;
                    slider.thumb.GetComponent<BoxCollider>().enabled = false;

                    onlyResourcesTip.gameObject.SetActive(true);
                }
                else
                {
                    slider.GetComponent<BoxCollider>().enabled = true;
                    slider.thumb.GetComponent<BoxCollider>().enabled = true;
                }

                // This compares the trainCount and maxToTrain left from before, since both are
                // reset only further down.
                if (trainCount > maxToTrain || trainCount < 0)
                {
                    trainButton.isEnabled = false;
                }
                else
                {
                    trainButton.isEnabled = true;
                }	
				trainButton.gameObject.SetActive(true);
				slider.gameObject.SetActive(true);
                timer.gameObject.SetActive(true);
				inputText.gameObject.SetActive(true);			
				tip.gameObject.SetActive(false);
					
				maxToTrain 		= CityProxy.GetInstance().GetMaxToBuild(vo.requirementVO);             
                trainCount 		= 0;
                inputText.text = "0";
                slider.sliderValue 	= 0;
	
				// trainCount was just set to 0, so the else branch always runs here and the table
				// shows the cost of one troop.
				RequirementsVO 	meetVO 	= vo.requirementVO.clone();           
				if (trainCount > 0)
					meetVO.Multiply(trainCount);
				else
					meetVO.Multiply(1);

				reqTable.GetComponent<RequirementsTable>().SetData(meetVO, CityProxy.GetInstance().City, playerVO, false, "troop");
                if (ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.GARRISON_LIMIT))
                {
                    maxCount.gameObject.SetActive(true);
                    maxCount.text = DI18n.T("dialogs.garrsion.maxtroopscount") + " : " + ManifestProxy.manifestVO.getGarrisonLimitByLv(CityProxy.instance.City.GetMaxBuildingLevel("Garrison")).ToString();
                }
                else
                {
                    maxCount.gameObject.SetActive(false);
                }

                tip.transform.localPosition = new Vector3(320f, (ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.SEPARATE_POWER_FROM_PLAYER_LEVEL) ? -550 : -492), -6f);
                onlyResourcesTip.transform.localPosition = new Vector3(320f, (ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.SEPARATE_POWER_FROM_PLAYER_LEVEL) ? -575 : -492), -6f);
			}
		}
		else
		{
			maxCount.gameObject.SetActive(false);
			trainButton.gameObject.SetActive(false);
			slider.gameObject.SetActive(false);
            timer.gameObject.SetActive(false);
			inputText.gameObject.SetActive(false);
			tip.gameObject.SetActive(true);			
			
			maxToTrain = 0;
			trainCount = 0;
			inputText.text = "0";

            tip.transform.localPosition = new Vector3(320f, -442f, -6f);
            onlyResourcesTip.transform.localPosition = new Vector3(320f, -442f, -6f);
		}
		
		SetInstantState();
	}

	/// <summary>
	/// Redoes the table, maxToTrain and button state for the current count, and does nothing when
	/// no troop is shown or the troop is special. For example, trainCount 5 with a new maxToTrain
	/// of 3 disables trainButton.
	/// </summary>
	public void UpdateReqTable()
	{
		if(vo != null && !vo.special)
		{
            RequirementsVO meetVO = vo.requirementVO.clone();
			// A count of 0 still multiplies by 1, so the table shows at least the cost of one
			// troop.
			if (trainCount > 0)
				meetVO.Multiply(trainCount);
			else
				meetVO.Multiply(1);

            maxToTrain = CityProxy.GetInstance().GetMaxToBuild(vo.requirementVO);
            reqTable.GetComponent<RequirementsTable>().SetData(meetVO, CityProxy.GetInstance().City, playerVO, false, "troop");
            trainButton.isEnabled = (trainCount > maxToTrain || trainCount < 0) ? false : true;
            SetInstantState();  
		}
    }

    private void SetInstantState()
    {
        Int64 timeReduce = 0;
        // trainCount is re-read from inputText here, and becomes 0 if the text does not parse.
        // GetTrainTroopTime returns the time and also fills timeReduce.
        int.TryParse(inputText.text, out trainCount);
        Int64 time = CityProxy.GetInstance().GetTrainTroopTime(vo.type, vo.time, trainCount, out timeReduce);

        timer.Time = time;
        instantTroopPanel.gameObject.SetActive(shouldInstantPanelEnable());
        
        // The troop's own InstantTrainRubies is used unless the manifest sets
        // dynamic_instant_train. In that case CityProxy prices the count against the time, cast to
        // int.
        if (ManifestProxy.manifestVO.dynamic_instant_train == false)
        {
            instantTroopLabel.text = string.Format("{0}", vo.InstantTrainRubies(trainCount));
        }
        else
        {
            instantTroopLabel.text = CityProxy.GetInstance().GetInstantTrainRubies(vo, trainCount, (int)time) + string.Empty;
        }

        exp.gameObject.SetActive(vo.training_able && ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.SEPARATE_POWER_FROM_PLAYER_LEVEL) && shouldInstantPanelEnable());
        // Integer division: a timeReduce of 150 gives 150/60 = 2, plus 1, so the label shows "+3".
        // Any positive count with timeReduce under 60 shows "+1".
        if (trainCount > 0)
        {
            expCount.text = DI18n.T("common.exp") + "+" + (timeReduce/ 60 + 1);
        }
        else
        {
            expCount.text = DI18n.T("common.exp") + "+0";
        }
    }
    
	private bool shouldInstantPanelEnable()
	{
		return PlayerProxy.Instance.CheckInstantTrainRequirement(vo.requirementVO);
	}

	/// <summary>
	/// Turns the slider fraction into a count. For example, sliderValue 0.5 with maxToTrain 7 gives
	/// floor(3.5) = 3. It writes that count to inputText, then rebuilds the table and instant
	/// state.
	/// </summary>
	private void SliderChangeHandler()
    {
		if(vo != null)
		{
	        int tempTroopNum = (int)Math.Floor(slider.sliderValue * maxToTrain);
	
	        trainButton.isEnabled   = (tempTroopNum > maxToTrain || tempTroopNum < 0) ? 
	        												false : true;
	
	        trainCount              = tempTroopNum;
	        inputText.text          = string.Format("{0}", trainCount);
	
	        RequirementsVO reqVO = vo.requirementVO.clone();
	        if (trainCount > 0)
				reqVO.Multiply(trainCount);
			else
				reqVO.Multiply(1);
	        reqTable.GetComponent<RequirementsTable>().SetData(reqVO, CityProxy.GetInstance().City, playerVO, false, "troop");
	         
	        SetInstantState();
		}		    
    }

    /// <summary>
    /// An empty field becomes "0". A number is kept, with negatives raised to 0, so "-5" becomes
    /// "0" and "007" becomes "7". Text that is not a number goes back to prevstr when prevstr
    /// parsed or was empty, and otherwise becomes "0".
    /// </summary>
    private void InputChangeHandler(UIInput input, string prevstr, string curstr)
    {
		if(vo != null)
		{
		    int troopNum    = 0;
		    
		    if ((string.IsNullOrEmpty(curstr))) {
		    	input.text = "0";
		    } else if(int.TryParse(curstr, out troopNum)) {
		        if (troopNum < 0) troopNum = 0;
		        input.text = troopNum + string.Empty;
		    } else if (int.TryParse(prevstr, out troopNum) || string.IsNullOrEmpty(prevstr)) {
		        input.text = prevstr;
		    } else {
		        input.text = "0";
		    }
		    
		    maxToTrain      = CityProxy.GetInstance().GetMaxToBuild(vo.requirementVO);
		    trainCount      = Math.Max(0, troopNum);
		
		    trainButton.isEnabled = (trainCount > maxToTrain || trainCount < 0) ?
		                            false : true;
		
		    // 防止SliderChangeHandler引起的回调
		    GameObject tempEventReceiver = slider.eventReceiver;
		    slider.eventReceiver = null;
		    
		    // trainCount 4 with maxToTrain 10 sets the slider to 0.4. A maxToTrain of 0 gives 0
		    // instead of dividing by zero.
		    slider.sliderValue      = maxToTrain != 0 ?
		                              (float)trainCount/(float)maxToTrain : 0;
		    
		    // 取消防止回调
		    slider.eventReceiver = tempEventReceiver;
		
		    RequirementsVO reqVO = vo.requirementVO.clone();
		    if (trainCount > 0)
				reqVO.Multiply(trainCount);
			else
				reqVO.Multiply(1);
		    reqTable.GetComponent<RequirementsTable>().SetData(reqVO, CityProxy.GetInstance().City, playerVO, false, "troop");
		
		    SetInstantState();
		}
    }
}

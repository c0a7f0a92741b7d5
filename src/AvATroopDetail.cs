/*
 * Detail page for one troop type in AvA. It shows the name, level, tier, stars, the owned count
 * from the battle pool, the description, and properties either plain or with advanced attributes.
 * It also shows the assigned count and the training controls. UpdateContent stores the manifest
 * entry, fills the page, then calls SetState to set up the controls. SliderChangeHandler and
 * InputChangeHandler keep the slider and text box in step, and both end in SetInstantState, which
 * refreshes train time, instant-train ruby cost and exp. vo, trainCount and maxToTrain are shared
 * by all of these. Train, InstantTrain, Dismiss and OnAssignTroop pass the current vo on to
 * outside handlers or a dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrivetorUtilities;
using PureMVC.Patterns;
using UnityEngine;

public class AvATroopDetail : BasicUIPage {

    public LoadTexture troopIcon;
    public UIDraggablePanel dragablePanel;
    public UILabel title;
    public UILabel level;
    public UILabel tier;
    public TroopType troopType;
    public UILabel troopsNum;
    public UILabel description;
    public UILabel trainLabel;
    public UILabel maxCount;
    public GameObject troopProperties;
    public GameObject group;
    public GameObject groupObjs;
    public UIImageButton trainButton;
    public UIInput inputText;
    public UISlider slider;
    public UITimer timer;
    public TroopLevelStar troopLevelStar;

    /// <summary>
    /// Set only through UpdateContent. The slider and input handlers do nothing while it is null.
    /// </summary>
    TroopManifestVO vo;
    adv.TroopAdv advVo; // including troop adv attr
    /// <summary>
    /// maxToTrain comes from GetMaxToBuild, and trainCount mirrors the number in the input. The
    /// train button is enabled only while 0 &lt;= trainCount &lt;= maxToTrain.
    /// </summary>
    int maxToTrain = 0;
    int trainCount = 0;

    /// <summary>
    /// Invoked by Dismiss with the troop type string.
    /// </summary>
    public delegate void DismissTroops( string s );
    public DismissTroops dismissTroops;

    public PlayerVO playerVO;
    public CityDetail cityDetail;
    public GameObject instantTroopPanel;
    public UIImageButton instantTroopButton;
    public UILabel instantTroopLabel;
    public UILabel instantTroopButtonLabel;
    public ScrollView scrollView;

    public event EventHandler<TroopEventArgs> trainHandler;
    public event EventHandler<TroopEventArgs> instantTrainHandler;

    public GameObject exp;
    public UILabel expCount;

    public UIImageButton assignButton;
    public UILabel assignLabel;
    public UILabel maxAssignLabel;

    /// <summary>
    /// freeze_count is how many of this type are already assigned, from the city's freeze_units.
    /// max_assgin_count is the tier allowance left after that.
    /// </summary>
    int freeze_count = 0;
    int max_assgin_count = 0;

    public ScrollView advScrollView;
    public TroopAdvProperties advItemList;
    public TroopProperties originTroopPro;

    // Use this for initialization
    private void Awake()
    {
        // Outside play mode nothing is wired or laid out.
        if (!Application.isPlaying)
            return;
        base.Awake();

        // The slider reports changes by method name to SliderChangeHandler on this object.
        slider.eventReceiver = gameObject;
        slider.functionName = "SliderChangeHandler";
        inputText.OnChanged = InputChangeHandler;

        // The group sits lower when power is separate from player level, which leaves room for the
        // exp row switched on below.
        group.transform.localPosition = new Vector3(0, (ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.SEPARATE_POWER_FROM_PLAYER_LEVEL) ? -447 : -380), 0);

        trainLabel.text = DI18n.T("common.train");
        instantTroopButtonLabel.text = DI18n.T("common.instanttrain");
        scrollView = GetComponent<ScrollView>();

        exp.SetActive(ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.SEPARATE_POWER_FROM_PLAYER_LEVEL));
        // Content is shifted when troop tiers are enabled. The tier label is shown under the same
        // flag.
        groupObjs.transform.localPosition = new Vector3(0, (ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.TROOP_TIER)) ? -57 : 0);

        tier.gameObject.SetActive(ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.TROOP_TIER));
        troopType.gameObject.SetActive(true);
    }

    void Train()
    {
        // The input text is expected to be numeric, as InputChangeHandler keeps it.
        // Convert.ToInt32 throws on anything else.
        trainHandler(this, new TroopEventArgs(vo, Convert.ToInt32(inputText.text)));
    }

    void Dismiss()
    {
        dismissTroops(vo.type);
    }

    void InstantTrain()
    {
        int inputInt = 0;
        // Unparsable text leaves 0. The ruby amount is read back from the label that
        // SetInstantState wrote.
        int.TryParse(inputText.text, out inputInt);

        instantTrainHandler(this, new TroopEventArgs(vo, inputInt, Convert.ToInt32(instantTroopLabel.text)));
    }

    /// <summary>
    /// The amount offered is the smaller of the city's count of this type and the remaining assign
    /// allowance. Example: 500 owned, allowance 200 gives 200.
    /// </summary>
    void OnAssignTroop() {
        (ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy).OpenDialog("AvA_troop_assignment", new SelectedTroopsVO(Math.Min(CityProxy.GetInstance().City.GetTroopNum(vo.type), max_assgin_count), 0, vo.type), false);
    }

    /// <summary>
    /// Called with no arguments, it refreshes using the stored vo. Passing a manifest entry
    /// replaces vo and advVo together, so a null troopAdv clears advVo. Only a new entry makes
    /// SetState reset the train controls.
    /// </summary>
    public void UpdateContent(TroopManifestVO troopManifestVO = null, adv.TroopAdv troopAdv = null)
    {
        if (troopManifestVO != null) {
            vo = troopManifestVO;
            advVo = troopAdv;
        }

        // Nothing is shown until a troop has been given at least once.
        if (vo == null)
            return;

        title.text = DI18n.T("troops." + vo.type.ToLower() + ".name");

        TroopUpgradeProxy tuProxy = ApplicationFacade.Instance.RetrieveProxy("TroopUpgradeProxy") as TroopUpgradeProxy;
        int lv = tuProxy.GetTroopLevelInfoByTroopType(vo.type);

        // Level 0 shows no level text.
        level.text = (lv == 0) ? "" : " " + DI18n.T("common.level-abbreviation") + lv.ToString();
        level.color = NGUITools.ParseColor(TroopConstants.ColorByLv(lv), 0);

        TroopConstants.AlignText(new List<UILabel>(){title, level}, 1, 0, 0);

        tier.text = TroopTierVO.KeyName + vo.tier;

        //Star Icon
        troopLevelStar.SetStarCount(TroopConstants.LevelToStar(lv));

        troopsNum.text = DI18n.T("common.owned") + ": " + Utils.FormattedNumber(AvAProxy.Instance.
                BattleDelegate.GetTroopCountByType(vo.type));
        description.text = DI18n.T("troops." + vo.type.ToLower() + ".description");
        troopIcon.spriteName = vo.type.ToLower();

        // Without advanced attributes the plain property panel is shown. Otherwise the advanced
        // list is filled and its scroll view is reset and re-bounded.
        if (advVo == null) {
            advScrollView.transform.parent.gameObject.SetActive(false);
            originTroopPro.gameObject.SetActive(true);
            originTroopPro.UpdateContent(vo);
        } else {
            advScrollView.transform.parent.gameObject.SetActive(true);
            originTroopPro.gameObject.SetActive(false);
            troopProperties.GetComponent<TroopProperties>().UpdateContentWithAdv(vo, advVo.adv_attrs);
            advItemList.InitInTroopDetails(advVo.adv_attrs);
            advScrollView.ResetPosition();
            advScrollView.UpdateBounds();
        }

        troopType.SetType(vo.battle_type);

        assignButton.label.text = DI18n.T("common.assign");
        if (CityProxy.instance.City.freeze_units.ContainsKey(vo.type)) {
            freeze_count = CityProxy.instance.City.freeze_units[vo.type];
            assignLabel.text = DI18n.T("common.assigned") + ": " + freeze_count.ToString();
        } else {
            freeze_count = 0;
            assignLabel.text = DI18n.T("common.assigned") + ": " + 0;
        }
        // The allowance comes from the AvA tier table row keyed by the player's tier as a string,
        // minus what is already assigned. Example: assign_num 300, freeze_count 120 gives 180.
        max_assgin_count = CSVReader.DT_AVA_TIER.GetItem<CSV_Tier>(AvAProxy.Instance.MyTier + "").assign_num;
        max_assgin_count -= freeze_count;
        maxAssignLabel.text = DI18n.T("common.max") + ": " + max_assgin_count.ToString();

        // Special troops cannot be trained, so the training controls are hidden and SetState is
        // skipped.
        if (vo.special)
        {
            HideForSpecial();
            scrollView.UpdateBounds();

            return;
        }
        SetState(troopManifestVO != null);
        scrollView.UpdateBounds();
    }


    private void HideForSpecial()
    {
        trainButton.gameObject.SetActive(false);
        slider.gameObject.SetActive(false);
        timer.gameObject.SetActive(false);
        inputText.gameObject.SetActive(false);
        instantTroopPanel.gameObject.SetActive(false);
        maxCount.gameObject.SetActive(false);

        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict["trooptype"] = DI18n.T("troops." + vo.type.ToLower() + ".name");
    }

    /// <summary>
    /// When the instant-train requirement fails, every training control is hidden and the counts
    /// are zeroed. When it passes and resourceChanged is true, the controls are shown and reset to
    /// 0. When it passes without resourceChanged, nothing here changes. In every case it ends by
    /// refreshing time, rubies and exp.
    /// </summary>
    private void SetState(bool resourceChanged)
    {
        PlayerProxy playerProxy = PlayerProxy.Instance;

        if (playerProxy.CheckInstantTrainRequirement(vo.requirementVO))
        {
            if (resourceChanged)
            {
                if (!playerProxy.checkRequirement(vo.requirementVO))
                {
                    // Turning off both colliders stops the slider and its thumb from being dragged
                    // when the normal requirement fails.
                    slider.GetComponent<BoxCollider>().enabled = false;
                    slider.thumb.GetComponent<BoxCollider>().enabled = false;
                }
                else
                {
                    slider.GetComponent<BoxCollider>().enabled = true;
                    slider.thumb.GetComponent<BoxCollider>().enabled = true;
                }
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
                // maxToTrain is recalculated for the new troop, then the count, input and slider
                // all return to 0.
                maxToTrain = CityProxy.GetInstance().GetMaxToBuild(vo.requirementVO);
                trainCount = 0;
                inputText.text = "0";
                slider.sliderValue = 0;
               

                RequirementsVO reqVO = vo.requirementVO.clone();

                if (trainCount > 0)
                {
                    reqVO.Multiply(trainCount);
                }
                else
                {
                    reqVO.Multiply(1);
                }

                maxCount.gameObject.SetActive(false);
            }
        }
        else
        {
            maxCount.gameObject.SetActive(false);
            trainButton.gameObject.SetActive(false);
            slider.gameObject.SetActive(false);
            timer.gameObject.SetActive(false);
            inputText.gameObject.SetActive(false);
            maxToTrain = 0;
            trainCount = 0;
            inputText.text = "0";
        }
        SetInstantState();
    }

    /// <summary>
    /// Recalculates maxToTrain and the train button state, for example after resources change,
    /// without resetting the chosen count.
    /// </summary>
    public void UpdateReqTable()
    {
        if (vo != null && !vo.special)
        {
            RequirementsVO reqVO = vo.requirementVO.clone();
            if (trainCount > 0)
            {
                reqVO.Multiply(trainCount);
            }
            else
            {
                reqVO.Multiply(1);
            }
            maxToTrain = CityProxy.GetInstance().GetMaxToBuild(vo.requirementVO);
            trainButton.isEnabled = (trainCount > maxToTrain || trainCount < 0) ? false : true;

            SetInstantState();
        }
    }

    

    void SetInstantState()
    {
        long trainTime = 0;
        // trainCount is re-read from the input text, so the text is what counts here. Unparsable
        // text makes it 0.
        int.TryParse(inputText.text, out trainCount);
        // The return value drives the timer. trainTime is an output used for the exp figure below.
        long time = CityProxy.GetInstance().GetTrainTroopTime(vo.type, vo.time, trainCount, out trainTime);
        timer.Time = time;

        instantTroopPanel.gameObject.SetActive(shouldInstantPanelEnable());

        // The ruby cost comes from the manifest's per-count formula, or from the city proxy using
        // the computed time when dynamic instant train is on.
        if (!ManifestProxy.manifestVO.dynamic_instant_train)
        {
            instantTroopLabel.text = string.Format("{0}", vo.InstantTrainRubies(trainCount));
        }
        else
        {
            instantTroopLabel.text = CityProxy.GetInstance().GetInstantTrainRubies(vo, trainCount, (int)time) + "";
        }


        exp.SetActive(ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.SEPARATE_POWER_FROM_PLAYER_LEVEL) && PlayerProxy.Instance.CheckInstantTrainRequirement(vo.requirementVO));

        if (trainCount > 0)
        {
            // Integer division plus one. Example: trainTime 150 gives 150 / 60 + 1 = 3.
            expCount.text = DI18n.T("common.exp") + "+" + ((trainTime) / 60 + 1);
        }
        else
        {
            expCount.text = DI18n.T("common.exp") + "+0";
        }
        
    }

    private bool shouldInstantPanelEnable() {
        return PlayerProxy.Instance.CheckInstantTrainRequirement(vo.requirementVO);
    }

    /// <summary>
    /// The slider value runs 0 to 1 and is scaled by maxToTrain, then floored. Example: 0.37 × 250
    /// = 92.5 gives 92.
    /// </summary>
    void SliderChangeHandler()
    {
        if (vo != null)
        {
            trainCount = (int)Math.Floor(slider.sliderValue * maxToTrain);
            trainButton.isEnabled = (trainCount > maxToTrain || trainCount < 0) ? false : true;
            inputText.text = string.Format("{0}", trainCount);

            RequirementsVO reqVO = vo.requirementVO.clone();

            if (trainCount > 0)
            {
                reqVO.Multiply(trainCount);
            }
            else
            {
                reqVO.Multiply(1);
            }

            SetInstantState();
        }
    }

    /// <summary>
    /// Cleans the text. Empty becomes "0". A number is clamped to at least 0. Anything else goes
    /// back to prevstr if that was numeric or empty, otherwise to "0". Example: prevstr "12" and
    /// curstr "12a" restore "12", and count becomes 12.
    /// </summary>
    void InputChangeHandler(UIInput input, string prevstr, string curstr)
    {
        if (vo != null)
        {
            int count = 0;

            if (string.IsNullOrEmpty(curstr))
            {
                input.text = "0";
            }
            else if(int.TryParse(curstr, out count))
            {
                if (count < 0)
                {
                    count = 0;
                }
                input.text = count + "";
            }
            else if(int.TryParse(prevstr, out count) || string.IsNullOrEmpty(prevstr)) {
                input.text = prevstr;
            }
            else
            {
                input.text = "0";
            }

            maxToTrain = CityProxy.GetInstance().GetMaxToBuild(vo.requirementVO);
            trainCount = Math.Max(0, count);

            trainButton.isEnabled = (trainCount > maxToTrain || trainCount < 0) ? false : true;
            // The receiver is detached while the slider is moved, so SliderChangeHandler does not
            // fire and overwrite the typed count with a floored value. It is put back afterwards.
            GameObject temp = slider.eventReceiver;
            slider.eventReceiver = null;
            // A max of 0 leaves the slider at 0 instead of dividing by zero. Example: 30 of 120
            // gives 0.25.
            slider.sliderValue = (maxToTrain != 0) ? (float)trainCount / maxToTrain : 0;
            slider.eventReceiver = temp;


            RequirementsVO reqVO = vo.requirementVO.clone();

            if (trainCount > 0)
            {
                reqVO.Multiply(trainCount);
            }
            else
            {
                reqVO.Multiply(1);
            }

            SetInstantState();
        }
    }

    /// <summary>
    /// Carries the manifest entry, the count and a ruby cost. The cost defaults to 0, which is how
    /// Train calls it.
    /// </summary>
    public class TroopEventArgs : EventArgs
    {
        public TroopManifestVO vo;
        public int num;
        public int ruby;

        public TroopEventArgs (TroopManifestVO obj, int num, int ruby = 0)
        {
            vo = obj;
            this.num = num;
        	this.ruby = ruby;
        }
    }
}

/*
 * Sets how many units of one troop type to reinforce with. A text input, a slider and the bound
 * SelectedTroopsVO's you_want are kept in step, all capped at maxNum. SetData or UpdateContent has
 * to run first to set maxNum and fill the labels. After that, the input, the slider and the Max
 * button each update the other two and send ReCalcRubies up the hierarchy. Input edits and slider
 * moves also raise sliderChange.
 */
using UnityEngine;

public class AvATroopReinforce : MonoBehaviour {
	public UIImageButton btnMax;
	public UILabel lblAvailable;
	public UILabel lblTroopNameText;
	public UILabel lblLevel;
	public UILabel lblTier;
	public UIInput inputTroopNum;
	public LoadTexture spUnitIcon;
	public UILabel maxLabel;
	public TroopLevelStar troopLevelStar;
	public string type;

	public long maxNum = 0;
	public UILabel assignLabel;
	public UILabel warningLabel;
	public SelectedTroopsVO troopVO;
	private DialogsProxy dlgProxy;

	public event System.EventHandler<System.EventArgs> sliderChange;
	public TroopType troopType;
	public UISlider sliderAdjuster;
	public System.EventHandler ReinforceHandler;
	public void Awake() {
		inputTroopNum.OnChanged  = OnInputChanged;

		// The Max button reaches OnMaxButtonPressed by its method name, so renaming that method
		// silently breaks the button.
		var uiButtonMessage = btnMax.gameObject.AddComponent<UIButtonMessage>();
		uiButtonMessage.target = gameObject;
		uiButtonMessage.functionName = "OnMaxButtonPressed";
		uiButtonMessage.trigger = UIButtonMessage.Trigger.OnClick;

		// The slider calls OnSliderChange by name. OnInputChanged relies on this name being stored
		// in functionName.
		sliderAdjuster.eventReceiver = gameObject;
		sliderAdjuster.functionName = "OnSliderChange";

		inputTroopNum.eventReceiver = gameObject;
		inputTroopNum.OnChanged = OnInputChanged;
		maxLabel.text = PrivetorUtilities.DI18n.T("common.max");
		assignLabel.text = PrivetorUtilities.DI18n.T("common.reinforce");
		warningLabel.text = PrivetorUtilities.DI18n.T("ava.assign.warning");

		// The available label sits at y -69 when the troop tier feature is on, and at y -40 when
		// it is off.
		lblAvailable.transform.localPosition = new Vector3(169, 
			ApplicationVO.CheckFeatureFlag (ApplicationVO.EFeatureID.TROOP_TIER) ? -69 : -40, -3);

		lblTier.gameObject.SetActive (ApplicationVO.CheckFeatureFlag (ApplicationVO.EFeatureID.TROOP_TIER));
		troopType.gameObject.SetActive (true);
		// Since troopType was just activated, this only tests whether the tier label is hidden; if
		// it is, the type badge takes the tier label's position.
		if (!lblTier.gameObject.activeSelf && troopType.gameObject.activeSelf) {
			troopType.transform.position = lblTier.transform.position;
		}
	}

	/// <summary>
	/// Normalizes the typed text. Empty text becomes "0". A number is clamped to 0..maxNum.
	/// Non-numeric text goes back to the previous string if that parsed or was empty, and otherwise
	/// to "0". For example, with maxNum 50, typing 80 leaves "50" and puts the slider at 1.0.
	/// </summary>
	public void OnInputChanged(UIInput input, string prevstr, string curstr) {
		long tmp = 0;
		if (string.IsNullOrEmpty(curstr)) {
			inputTroopNum.text = "0";
		} else if (long.TryParse(curstr, out tmp)) {
			if (tmp > maxNum) {
				tmp = maxNum;
			}
			else if (tmp < 0) {
				tmp = 0;
			}
			input.text = tmp + "";
		} else if (long.TryParse(prevstr, out tmp) || string.IsNullOrEmpty(prevstr)) {
			//old value is valid or old value is null;
			input.text = prevstr;
		} else {
			input.text = "0";
		}

		// functionName is cleared while the slider value is set, so the slider does not call
		// OnSliderChange and rewrite the input; it is restored afterwards.
		var callback = sliderAdjuster.functionName;
		sliderAdjuster.functionName = null;
		// A zero maxNum would divide by zero, so the slider is pinned to 0 instead.
		if (maxNum == 0) {
			sliderAdjuster.sliderValue = 0;
		}
		else {
			sliderAdjuster.sliderValue = (float)tmp / (float)maxNum;
		}

		sliderAdjuster.functionName = callback;
		if (troopVO != null) {
			troopVO.you_want = (int)tmp;
		}
		
		// DontRequireReceiver lets this succeed even when no ancestor handles ReCalcRubies.
		gameObject.SendMessageUpwards("ReCalcRubies", SendMessageOptions.DontRequireReceiver);

		if(sliderChange != null){
			sliderChange(this,System.EventArgs.Empty);
		}
		
	}

	/// <summary>
	/// Fills the input with maxNum and sets the VO to its own max_limit. These match after SetData,
	/// but UpdateContent changes maxNum without touching the VO.
	/// </summary>
	public void OnMaxButtonPressed() {
		inputTroopNum.text = maxNum.ToString();
		sliderAdjuster.sliderValue = 1f;
		if (troopVO != null) {
			troopVO.you_want = troopVO.max_limit;
		}
		gameObject.SendMessageUpwards("ReCalcRubies", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Turns the slider fraction back into a count. Convert.ToInt64 rounds to the nearest value,
	/// with ties going to even, so 0.5 × 7 = 3.5 gives 4. The text is capped at maxNum and the VO
	/// at max_limit.
	/// </summary>
	public void OnSliderChange() {
		var curValue = System.Convert.ToInt64(sliderAdjuster.sliderValue * maxNum);
		inputTroopNum.text = (curValue > maxNum? maxNum : curValue).ToString();
		if (troopVO != null) {
			troopVO.you_want = (int)curValue;
			if (troopVO.you_want > troopVO.max_limit) {
				troopVO.you_want = troopVO.max_limit;
			}
		}
		gameObject.SendMessageUpwards("ReCalcRubies", SendMessageOptions.DontRequireReceiver);

		if(sliderChange != null){
			sliderChange(this,System.EventArgs.Empty);
		}
		
	}
	/// <summary>
	/// Binds a selected-troop VO. maxNum comes from its max_limit, and the slider is set to
	/// you_want / max_limit, guarded against zero. The name (truncated to width 160), level, tier,
	/// battle type, stars, icon and available count are filled from the upgrade proxy and the troop
	/// manifest.
	/// </summary>
	public void SetData(SelectedTroopsVO unit) {
		troopVO = unit;
		maxNum = troopVO.max_limit;
		int num = unit.you_want;
		if(unit.max_limit == 0){
			sliderAdjuster.sliderValue = 0;
		}
		else{
			sliderAdjuster.sliderValue = (float)unit.you_want/(float)unit.max_limit;
		}
		if(SelectMarchTypeContent.selected == MarchType.TROOP_UPDATING){
			inputTroopNum.text = num + "";
		}
		else{
			inputTroopNum.text = unit.you_want + "";
		}
		StringFormatter.FormatTextFieldString(lblTroopNameText, PrivetorUtilities.DI18n.T("troops." + unit.troop_name.ToLower() + ".name"));
		PrivetorUtilities.Utils.Trunk(lblTroopNameText, 160);

		var ttup = ApplicationFacade.Instance.RetrieveProxy ("TroopUpgradeProxy") as TroopUpgradeProxy;
		var troopLv = ttup.GetTroopLevelInfoByTroopType (unit.troop_name);
		// Level 0 shows nothing; any other level shows a leading space, the localized abbreviation
		// and the number.
		lblLevel.text = troopLv == 0 ? string.Empty : ' ' +
			PrivetorUtilities.DI18n.T ("common.level-abbreviation") + troopLv;
		lblLevel.color = NGUITools.ParseColor (TroopConstants.ColorByLv (troopLv), 0);

		TroopConstants.AlignText (new System.Collections.Generic.List<UILabel>{
			lblTroopNameText,
			lblLevel
		});

		var troopMF = ManifestProxy.manifestVO.GetTroopManifestVO(unit.troop_name);	
		// With no manifest entry, the tier text keeps whatever it showed before.
		if (troopMF != null) {
			lblTier.text = TroopTierVO.KeyName + troopMF.tier;
		}

		// The type badge appears only when the manifest gives a battle type, and it is linked to
		// the tier label only while that label is visible.
		if (troopMF != null && !string.IsNullOrEmpty(troopMF.battle_type)) {
			troopType.SetType (troopMF.battle_type);
			troopType.gameObject.SetActive (true);
			if (lblTier.gameObject.activeSelf) {
				PrivetorUtilities.Utils.ConnectLabel(lblTier, troopType.lblName);
			}
		} else {
			troopType.gameObject.SetActive (false);
		}

		troopLevelStar.SetStarCount (TroopConstants.LevelToStar (troopLv));
		spUnitIcon.spriteName = unit.troop_name.ToLower();
		lblAvailable.text = PrivetorUtilities.DI18n.T("dialogs.general.available") + " : " + PrivetorUtilities.Utils.FormattedNumber(unit.max_limit);
	}

	/// <summary>
	/// Looks up the dialogs proxy on first use and caches it. A failed lookup leaves it null, so
	/// the next call tries again.
	/// </summary>
	public DialogsProxy DlgProxy {
		get {
			return dlgProxy == null ? (dlgProxy =
				ApplicationFacade.Instance.RetrieveProxy ("dialogs") as DialogsProxy) : dlgProxy;
		}
	}

	/// <summary>
	/// Shows a troop type by name with num as the cap, without binding a VO. The input and slider
	/// reset to 0 and maxNum becomes num. The owned count uses NumSimlify2 instead of
	/// FormattedNumber.
	/// </summary>
	public void UpdateContent(string type, string titleString, long num) {
		spUnitIcon.spriteName = type.ToLower ();
		StringFormatter.FormatTextFieldString(lblTroopNameText, titleString);
		PrivetorUtilities.Utils.Trunk(lblTroopNameText, 160);

		var ttup = ApplicationFacade.Instance.RetrieveProxy ("TroopUpgradeProxy") as TroopUpgradeProxy;
		var troopLv = ttup.GetTroopLevelInfoByTroopType (type);
		lblLevel.text = troopLv == 0 ? string.Empty : ' ' +
			PrivetorUtilities.DI18n.T ("common.level-abbreviation") + troopLv;
		lblLevel.color = NGUITools.ParseColor (TroopConstants.ColorByLv (troopLv), 0);

		TroopConstants.AlignText (new System.Collections.Generic.List<UILabel>{
			lblTroopNameText,
			lblLevel
		});
		troopLevelStar.SetStarCount (TroopConstants.LevelToStar(troopLv));

		var troopMF = ManifestProxy.manifestVO.GetTroopManifestVO(type);
		if (troopMF != null) {
			lblTier.text = TroopTierVO.KeyName + troopMF.tier;
		}

		lblAvailable.text = (PrivetorUtilities.DI18n.T("common.owned") + ": " +
			PrivetorUtilities.Utils.NumSimlify2(num));
		sliderAdjuster.sliderValue = 0f;
		inputTroopNum.text = "0";
		maxNum = num;
		this.type = type;

		if (troopMF != null && !string.IsNullOrEmpty(troopMF.battle_type)) {
			troopType.SetType (troopMF.battle_type);
			troopType.gameObject.SetActive (true);
			if (lblTier.gameObject.activeSelf) {
				PrivetorUtilities.Utils.ConnectLabel(lblTier, troopType.lblName);
			}
		} else {
			troopType.gameObject.SetActive (false);
		}
	}

	public int CurrentNum {
		// Convert.ToInt32 throws on text that is empty or not a valid int.
		get {return System.Convert.ToInt32(inputTroopNum.text);}
		set {
			inputTroopNum.text = System.Convert.ToString (value);
			// Divides by maxNum, or by 1 when maxNum is zero; a value of 30 with maxNum 60 puts
			// the slider at 0.5.
			sliderAdjuster.sliderValue = (float)value / (float) (maxNum == 0? 1:maxNum);
		}
	}

	public long CurrentResourceNum {
		get {return System.Convert.ToInt64(inputTroopNum.text);}
	}

	private void OnReinforce(){
		ReinforceHandler(this, System.EventArgs.Empty);
	}
}

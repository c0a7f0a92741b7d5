/*
 * Drives a screen that upgrades a main general by using up to six sub generals as material.
 * StartUpgrade must run first: it clones the main slot, the six sub slots and the detail panels,
 * and creates the lists the other methods use. Open resets the UI from an OpenRequest and starts
 * an iTween value loop that pulses the borders of empty slots. Slot clicks and buttons only report
 * outward through the handler delegates; the owner answers by calling AddMainGeneral,
 * AddSubGenerals or UpdateAttrAndSkill, which fill slots and switch among three view groups. subs
 * and subIds are kept index-aligned as the chosen material.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UpgradeGeneralPage : MonoBehaviour, IUIPage
{
	/// <summary>
	/// Number of sub slots. subSlotGroups must hold at least this many entries, because
	/// StartUpgrade indexes it from 0 to SLOT_COUNT - 1.
	/// </summary>
	public const int SLOT_COUNT = 6;
	public const int SUB_SLOT_TOP_POS = -40;
    public const int SUB_SLOT_MIDDLE_POS = 10;
	public const int SUB_SLOT_OFFSET_X = 204;
	public HasAutoSelect hasAutoSelect;
	public ClickHandler backHandler;
	public ClickHandler SelectMainGeneralHandler;
    public ClickHandler SelectSubGeneralHandler;
	public ClickHandler UnSelectSubGeneralHandler;
	public ClickUpgradeDelegate UpgradeHandler;
	public ClickHandler AutoSelectHandler;
    public UIImageButton backButton;
    public UILabel lblPowerUp;
    public UISprite line;
    public UILabel lblSelectTip;
    public UILabel lblAutoSelect;
    public UILabel lblExp;
    public UIImageButton btnAutoSelect;
    public UILabel lblUpgrade;
    public UIImageButton btnUpgradeGeneral;
    public UpgradeGeneralSlot mainGeneralSlotTemplate;
	public UpgradeGeneralSlot subGeneralSlotTemplate;
	public GameObject slotGroup;
	public GameObject unSelectGroup;
    public GameObject selectMainGroup;
    public GameObject upgradeGroup;
    public UILabel lblSelectMainTip;
    public UpgradeAndMergeDetail generalDetails;
    public SkillDetails skillDetails;
	public ScrollView scrollView;
	public GameObject mergeMask;
	public GameObject effect;
	public GameObject mainSlotGroup;
    public GameObject[] subSlotGroups;
	public Animation slotAni;
	public UpgradeGeneralAni aniScript;
	private UpgradeGeneralSlot mainSlot;
	private List<UpgradeGeneralSlot> subSlots;
	private List<GeneralVO> subs;
	private List<int> subIds;
	/// <summary>
	/// Set back to -1 when the main slot is clicked or the UI is reset.
	/// </summary>
	public int autoSelectNum = -1;
	public delegate void ClickHandler();
    /// <summary>
    /// Receives the main general's id and the ids of the chosen sub generals, in slot order.
    /// </summary>
    public delegate void ClickUpgradeDelegate(int id, int[] source);
	/// <summary>
	/// Queried after every change to the sub selection; a true answer keeps the auto-select button
	/// disabled.
	/// </summary>
	public delegate bool HasAutoSelect();
    private object data;
	/// <summary>
	/// While false, clicks on the main slot and the sub slots are ignored; ResetUI sets it back to
	/// true.
	/// </summary>
	public bool canClick = true;
	public event EventHandler OpeningComplete;
	
	public event EventHandler ClosingComplete;
	
	public event EventHandler GoBack;
	
	/// <summary>
	/// Expected as Data before Open: clear shows the empty view, otherwise a non-null general is
	/// placed in the main slot.
	/// </summary>
	public class OpenRequest
	{
		public bool clear;
		public GeneralVO general;
	}
	
	private void GoBackHome() {
		this.backHandler();
	}
	
	/// <summary>
	/// Creates mainSlot, subSlots, subs and subIds, so it must run before Open, ResetUI or any slot
	/// method. The sub slots are parented to subSlotGroups in the same index order used everywhere
	/// else.
	/// </summary>
	public void StartUpgrade() {
        lblPowerUp.text = PrivetorUtilities.DI18n.T ("dialogs.general.upgrade.title");
        lblSelectTip.text = PrivetorUtilities.DI18n.T ("dialogs.general.upgrade.selecttip");
        lblAutoSelect.text = PrivetorUtilities.DI18n.T ("dialogs.general.upgrade.autoselect");
        lblUpgrade.text = PrivetorUtilities.DI18n.T ("dialogs.general.upgrade.beginfusion");
        lblSelectMainTip.text = PrivetorUtilities.DI18n.T ("dialogs.general.upgrade.selectmaterial");
        this.effect.gameObject.SetActive(false);
		subs = new List<GeneralVO>();
		subIds =  new List<int>();
		subSlots = new List<UpgradeGeneralSlot>();
		mainSlot = Instantiate(mainGeneralSlotTemplate) as UpgradeGeneralSlot;
		mainSlot.name = "small";
		mainSlot.transform.parent = mainSlotGroup.transform;
		mainSlot.transform.localPosition = new Vector3(0f, 0f, -0.5f);
		mainSlot.transform.localScale = new Vector3(1f, 1f, 1f);
		mainSlot.ClickGeneralHandler = new Action<UpgradeGeneralSlot>(ClickGeneral);
        mainSlot.lblTitle.text = PrivetorUtilities.DI18n.T ("dialogs.general.upgrade.basegeneral");
		for (int i = 0; i < SLOT_COUNT; i++) {
			UpgradeGeneralSlot subSlot = Instantiate(subGeneralSlotTemplate) as UpgradeGeneralSlot;
			subSlot.name = "small";
			subSlot.transform.parent = this.subSlotGroups[i].transform;
			subSlot.transform.localPosition = new Vector3(0f, 0f, 0.5f);
			subSlot.transform.localScale = new Vector3(1f, 1f, 1f);
			subSlot.ClickGeneralHandler = new Action<UpgradeGeneralSlot>(ClickSubGeneral);
			subSlot.lblTitle.gameObject.SetActive (false);
			this.subSlots.Add(subSlot);
		}

        // Replaces the template reference with its clone, so all later calls work on the instance
        // placed under upgradeGroup.
        generalDetails = Instantiate(generalDetails) as UpgradeAndMergeDetail;
        generalDetails.transform.parent = upgradeGroup.transform;
        generalDetails.transform.localScale = new Vector3(1f, 1f, 1f);
        generalDetails.transform.localPosition = new Vector3(0f, -420f, 0f);

        skillDetails = Instantiate(skillDetails) as SkillDetails;
        skillDetails.transform.parent = upgradeGroup.transform;
        skillDetails.transform.localScale = new Vector3(1f, 1f, 1f);
        // Only this starting x is kept; UpdateAttrAndSkill recomputes y from the attribute panel's
        // height.
        skillDetails.transform.localPosition = new Vector3(45f, -400f, 0f);
        
        this.mergeMask.SetActive (false);
	}

	/// <summary>
	/// Loops a value from 0 to 0.6 and back over 0.8 seconds each way; iTween calls onupdate on
	/// this object with each value. Close stops it with iTween.Stop. The empty onstart and
	/// oncomplete exist only as the callback names registered here.
	/// </summary>
	private void StartBlink() {
		Hashtable h = new Hashtable();
		h.Add("from", 0f);
		h.Add("to", 0.6f);
		h.Add("time", 0.8f);
		h.Add("easetype", iTween.EaseType.linear);
		h.Add("looptype", iTween.LoopType.pingPong);
		h.Add("onstart", "onstart");
		h.Add("onstarttarget", this.gameObject);
		h.Add("onupdate", "onupdate");
		h.Add("onupdatetarget", this.gameObject);
		h.Add("oncomplete", "oncomplete");
		h.Add("oncompletetarget", this.gameObject);
		iTween.ValueTo(this.gameObject, h);
	}

	private void onstart() {}
	
	/// <summary>
	/// Pulses the main slot border while it is empty. Once a main general is set, only the empty
	/// sub slots pulse. A slot that gets filled keeps its last alpha until ClearData sets it to
	/// 0.27.
	/// </summary>
	private void onupdate(float value) {
		if(this.mainSlot.GeneralVO == null) {
			this.mainSlot.border.alpha = value;
		}else {
			for(int i = 0; i < SLOT_COUNT; i++) {
				if(this.subSlots[i].GeneralVO == null) {
					this.subSlots[i].border.alpha = value;
                }
            }
        }
	}
	
	private void oncomplete() {}
	
	/// <summary>
	/// Clears every sub selection by passing an empty list, which leaves the current view as is,
	/// and then asks the owner to choose a main general.
	/// </summary>
	private void ClickGeneral(UpgradeGeneralSlot mainSlot) {
		if(!this.canClick) {
			return;
		}
		autoSelectNum = -1;
		AddSubGenerals(new List<GeneralVO>());
		SelectMainGeneralHandler();
	}
	
	private void ClickSubGeneral(UpgradeGeneralSlot subSlot) {
		if(!this.canClick) {
			return;
		}

		// Sub slots respond only after a main general is set. Clicking a filled slot removes it
		// from the selection; clicking an empty one asks the owner to pick materials.
		if(this.mainSlot.GeneralVO != null) {
			if(subSlot.GeneralVO != null) {
				// Searches by general id and removes from subs and subIds at the same index, so
				// the two lists stay aligned.
				int pos = subs.FindIndex(delegate (GeneralVO general) {return general.id == subSlot.GeneralVO.id;});
				if(pos >=0 && pos < subs.Count) {
					subs.RemoveAt(pos);
					subIds.RemoveAt(pos);
				}
				subSlot.ClearData();
				UnSelectSubGeneralHandler();
				bool hasAS = hasAutoSelect();
				// Example: removing one of 6 chosen leaves 5, which re-enables auto-select unless
				// hasAutoSelect returns true.
				btnAutoSelect.isEnabled = subs.Count != SLOT_COUNT && !hasAS;
				btnUpgradeGeneral.isEnabled = !(subs == null || subs.Count == 0);
				// Removing the last material returns to the main-selected view, which hides the
				// upgrade panel.
				if(subs == null || subs.Count == 0) {
					SelectMainGeneralView();
				}
            } else {
                SelectSubGeneralHandler();
            }
        }
	}
	
	/// <summary>
	/// Plays the slot clip and hides every sub slot's image layer; ResetAni shows the layers again
	/// and moves the sub slots back to their origin.
	/// </summary>
	public void PlayAnimation() {
		this.effect.gameObject.SetActive(true);
		this.slotAni.enabled = true;
		this.slotAni.Play("smallAnimation6");
		ShowSubSlotImgGroup(false);
	}
	
	private void ShowSubSlotImgGroup(bool show) {
		foreach(UpgradeGeneralSlot subSlot in this.subSlots) {
			subSlot.ShowImgLayer(show);
		}
	}
	
	/// <summary>
	/// Assumes a main general is set, because its id is read directly.
	/// </summary>
	private void ClickUpgrade() {
		scrollView.ResetPosition();
		UpgradeHandler(SelectMainGeneral.id, SelectSource.ToArray());
	}
	
	private void AutoSelect() {
		AutoSelectHandler();
	}
	
	/// <summary>
	/// Places the skill panel directly below the attribute panel. For example, with the attribute
	/// panel at y -420 and a returned height of 150, the skill panel moves to y -570, since
	/// skillHeight stays 0. The method then shows the source experience inside an NGUI colour tag
	/// and refreshes the scroll bounds.
	/// </summary>
	public void UpdateAttrAndSkill(GeneralProxy.UpgradeExpect expect) {
        float skillHeight = 0;
        float attrHeight = generalDetails.UpdateData(expect);
		skillDetails.UpdateContent(expect, false, true);
		Vector3 attrPos = generalDetails.transform.localPosition;
		Vector3 skillPos = skillDetails.transform.localPosition;
		skillPos.y = attrPos.y - attrHeight - skillHeight;
		skillDetails.transform.localPosition = skillPos;
		lblExp.text = PrivetorUtilities.DI18n.T("dialogs.general.com.exp") + ": [00FF00]"+expect.sourceExp+"[-]";
		scrollView.UpdateBounds();
	}
    
    /// <summary>
    /// The three view methods toggle the same three groups; SelectMainGeneralView shows the tip,
    /// while UpgradeGeneralView shows the upgrade panel instead.
    /// </summary>
    public void UnSelectView() {
        unSelectGroup.gameObject.SetActive(true);
        selectMainGroup.gameObject.SetActive(false);
        upgradeGroup.gameObject.SetActive(false);
    }
    
    public void SelectMainGeneralView() {
        unSelectGroup.gameObject.SetActive(false);
        selectMainGroup.gameObject.SetActive(true);
        lblSelectMainTip.gameObject.SetActive(true);
        upgradeGroup.gameObject.SetActive(false);
        btnAutoSelect.isEnabled = true;
    }
    
    public void UpgradeGeneralView() {
        unSelectGroup.gameObject.SetActive(false);
        selectMainGroup.gameObject.SetActive(true);
        lblSelectMainTip.gameObject.SetActive(false);
        upgradeGroup.gameObject.SetActive(true);
    }
	
	/// <summary>
	/// Clears both selection lists in place, empties every slot and stops the slot animation. Group
	/// visibility is not changed here; Open picks the next view.
	/// </summary>
	public void ResetUI() {
		this.mergeMask.SetActive(false);
		canClick = true;
		autoSelectNum = -1;
		slotAni.Stop();
		this.subs.Clear();
		subIds.Clear();
		this.mainSlot.ClearData();
		foreach(UpgradeGeneralSlot subslot in this.subSlots) {
			subslot.ShowImgLayer(true);
			subslot.ClearData();
        }
        ResetAni();
	}
	
	/// <summary>
	/// Switches to the main-selected view only when no materials are chosen; otherwise the current
	/// view is kept.
	/// </summary>
	public void AddMainGeneral(GeneralVO vo) {
		this.mainSlot.SetData(vo, true);
		if(this.subs == null || this.subs.Count == 0) {
			SelectMainGeneralView();
			btnUpgradeGeneral.isEnabled = false;
		}
		
	}
	
	/// <summary>
	/// Keeps the passed list itself rather than a copy, so later removals in ClickSubGeneral also
	/// change the caller's list. Slots fill in order and the rest are cleared; with 8 entries, the
	/// 6 slots and subIds take the first 6 while subs keeps all 8.
	/// </summary>
	public void AddSubGenerals(List<GeneralVO> selectList) {
		this.subs = selectList;
		subIds.Clear();
		for(int i = 0; i < SLOT_COUNT; i++) {
			if(i < subs.Count) {
				this.subSlots[i].SetData(subs[i]);
				subIds.Add(subs[i].id);
			}else {
				this.subSlots[i].ClearData();
			}
		}
		// An empty list does not switch views.
		if(selectList.Count > 0) {
			UpgradeGeneralView();
		}
		btnUpgradeGeneral.isEnabled = this.subs.Count > 0;
		btnAutoSelect.isEnabled = subs.Count != SLOT_COUNT && !hasAutoSelect();
	}
	
	/// <summary>
	/// Returns the live id list, so later selection changes show up in it.
	/// </summary>
	public List<int> SelectSource {
		get {
			return subIds;
		}
	}
	
	public GeneralVO SelectMainGeneral {
		get {
			return this.mainSlot.GeneralVO;
		}
	}
	
	public List<GeneralVO> SelectSubList {
		get {
			return this.subs;
		}
	}
	
	#region IUIPage
	public object Data {
		get {
			return data;
		}
		set {
			data = value;
		}
	}
	
	/// <summary>
	/// Without Data, only the blink starts. Data must be an OpenRequest, since the cast result is
	/// dereferenced.
	/// </summary>
	public void Open() {
		if(this.data != null) {
			ResetUI();
			OpenRequest request = this.data as OpenRequest;
			if(request.clear) {
				UnSelectView();
			}else if(request.general != null) {
				AddMainGeneral(request.general);
			}
		}
		this.StartBlink();
	}
	
	/// <summary>
	/// Clearing Data makes a later Open without new Data skip the reset and only restart the blink.
	/// </summary>
	public void Close() {
		this.data = null;
		if(this.gameObject != null) {
			iTween.Stop(this.gameObject);
		}
        ResetAni();
	}
    
    public void ResetAni() {
        effect.gameObject.SetActive(false);
        foreach(UpgradeGeneralSlot gslot in this.subSlots) {
			gslot.transform.localPosition = Vector3.zero;
            gslot.ShowImgLayer(true);
        }
    }
	#endregion
}

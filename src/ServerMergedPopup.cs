/*
 * Popup shown after a realm merge. Awake sets the fixed texts. SetData sets the welcome title with
 * the new realm name and turns the compensation record into CompensationGroups, one per non-empty
 * category, each tagged with a type string matching its data object. When no group results,
 * recalcLayout hides the compensation area and stretches the bonus list to the popup's full
 * height.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PrivetorUtilities;

public class ServerMergedPopup : MonoBehaviour{
    public UILabel lbTitle;

    public GameObject bonus;
    public TableView tbvBonus;
    public ShopItemDetailsDoubleItem bonusTemplate;
    public UISprite BG;

    public GameObject compensation;
    public TableView tbvCompensation;
    public ServerMergeCompensationItem compensationTemplate;
    public UILabel lblReward;
    public UILabel lblCompensation;
    public UIImageButton btnOK;

    public event EventHandler LoginOK;
	
	public class CompensationGroup{
		/// <summary>
		/// One of Troop, Item, Resource, General, DragonFood or DragonArmor;
		/// ServerMergeCompensationItem chooses its cast and format from it.
		/// </summary>
		public string type;
		/*
		 * Troop - Dictionary<string, int> 
		 * Item - Dictionary<string, int> 
		 * Resource - Dictionary<string, int> 
		 * General - List<ServerMergeProxy.GeneralVO> 
		 * DragonFood - Dictionary<int, int> 
		 * DragonArmor - List<ServerMergeProxy.DragonArmorVO>
		 */
		public object data;
		public string uiText;
		/// <summary>
		/// Set by ServerMergeCompensationItem to its measured row height.
		/// </summary>
		public float uiHeight;
	}
	
	/// <summary>
	/// Holds at most six groups, one per category, rebuilt by each SetData call.
	/// </summary>
	public List<CompensationGroup> CompensationGroups = new List<CompensationGroup>(6);

	public void Awake() {
        if (!Application.isPlaying)
            return;

        lblReward.text = DI18n.T("common.reward");
        lblCompensation.text = DI18n.T("RealmMerger.RewardFromOtherCity");

        btnOK.label.text = DI18n.T("common.ok");
    }

    public void Update() {
        if (!Application.isPlaying)
            return;
    }

    public void SetData(ServerMergeProxy.ServerMergedPopupVO data) {
        Dictionary<string, object> Parameter = new Dictionary<string, object>();
        Parameter.Add("RealmName", data.new_realm_name);
        lbTitle.text = DI18n.T("RealmMerger.WelcomeInfo", Parameter);
		
		// Cleared first so that repeated SetData calls do not stack groups.
		CompensationGroups.Clear();
		
		// A category becomes a group only when it is non-null and non-empty, added in a fixed
		// order: troops, items, resources, generals, dragon food, armors.
		if (data.compensation != null) {
			//if units exists
			if(data.compensation.units != null && data.compensation.units.Count > 0){
				CompensationGroup g = new CompensationGroup();
				g.type = "Troop";
				g.data = data.compensation.units;
				CompensationGroups.Add(g);
			}
			//if items exists
			if(data.compensation.items != null && data.compensation.items.Count > 0){
				CompensationGroup g = new CompensationGroup();
				g.type = "Item";
				g.data = data.compensation.items;
				CompensationGroups.Add(g);
			}
			//if resources exists
			if(data.compensation.resources != null && data.compensation.resources.Count > 0){
				CompensationGroup g = new CompensationGroup();
				g.type = "Resource";
				g.data = data.compensation.resources;
				CompensationGroups.Add(g);
			}
			//if generals exists
			if(data.compensation.generals != null && data.compensation.generals.Count > 0){
				CompensationGroup g = new CompensationGroup();
				g.type = "General";
				g.data = data.compensation.generals;
				CompensationGroups.Add(g);
			}
			//if dragon_food exists
			if(data.compensation.dragon_food != null && data.compensation.dragon_food.Count > 0){
				CompensationGroup g = new CompensationGroup();
				g.type = "DragonFood";
				g.data = data.compensation.dragon_food;
				CompensationGroups.Add(g);
			}
			//if armors exists
			if(data.compensation.armors != null && data.compensation.armors.Count > 0){
				CompensationGroup g = new CompensationGroup();
				g.type = "DragonArmor";
				g.data = data.compensation.armors;
				CompensationGroups.Add(g);
			}
		}
		
		// With no compensation the layout switches to rewards only; otherwise nothing here changes
		// the layout.
		if(CompensationGroups.Count == 0){
			recalcLayout();
		}
    }
	
	void recalcLayout(){
		compensation.SetActive(false);
        //resize Reward
        float minUIHeight = 25;
        // The bonus clip area height is maxUIHeight - minUIHeight = 547, centred at y -273.5 so
        // that it extends down from its top. The drag collider gets the same height and centre,
        // and the background's y scale becomes 572.
        float maxUIHeight = 572;

        UIDraggablePanel dp = tbvBonus.GetComponentInChildren<UIDraggablePanel>();
        UIPanel p = dp.GetComponent<UIPanel>();
        Vector4 vp = p.clipRange;
        vp.y = - (maxUIHeight - minUIHeight) / 2;
        vp.w = maxUIHeight - minUIHeight;
        p.clipRange = vp;

        UIDragPanelContents dpContents = p.GetComponentInChildren<UIDragPanelContents>();
        if (dpContents.collider != null) {
            BoxCollider bc = dpContents.collider as BoxCollider;
            bc.center = new Vector3(bc.center.x, -(maxUIHeight - minUIHeight) / 2, -2);
            bc.size = new Vector3(bc.size.x, maxUIHeight - minUIHeight, 1);
        }

        Vector3 vBG = BG.transform.localScale;
        vBG.y = maxUIHeight;
        BG.transform.localScale = vBG;
	}
	
    public void OnLoginOK() {
        // Raises nothing when LoginOK has no subscribers.
        if (LoginOK != null)
            LoginOK(this, EventArgs.Empty);
    }

    public static void Show() {
        DialogsProxy proxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
        proxy.OpenDialog("ServerMerged_POPUP");
    }
}

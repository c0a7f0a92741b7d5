/*
 * Builds a scrolling table of requirement rows, each comparing a required amount with what the
 * owner has and marking the row satisfied or not. SetData or the Requirements setter stores the
 * requirement set and picks the owner, either player plus city or an alliance base. ResetTable
 * then either rebuilds every row or updates existing rows in place, fills each category through
 * AddRow in a fixed order, and resizes the frame to the row count. Rows can be reused only when
 * IsRequirmentSimilar finds the old and new sets share the same keys and the same zero or nonzero
 * pattern, because such sets yield the same rows.
 */
using UnityEngine;
using System;
using System.Threading;
using PrivetorUtilities;
using System.Collections.Generic;
using PureMVC.Patterns;

public class RequirementsTable : MonoBehaviour
{
	/// <summary>
	/// Selects which object supplies the owned amounts: PALYERVO reads from the player and city,
	/// ALLIANCEBASEVO from the alliance base info.
	/// </summary>
	public enum OWNORIGIN {
		PALYERVO,
		ALLIANCEBASEVO
	}

	public const float FrameBgScaleYReduce = 5;

	/// <summary>
	/// The frame height is rows times ItemHeight plus ScrollTop and ScrollBottom, with minHeight as
	/// the floor. For example, 4 rows give 4*35+60+20 = 220, and 3 rows give 185, which is raised
	/// to 220.
	/// </summary>
	public const float ScrollTop = 60;
	public const float ScrollBottom = 20;
	public const float ItemHeight = 35;

	/// <summary>
	/// NormalItem is the template for rows with a null icon and ResourceItem for rows with an icon.
	/// Awake hides both templates, and AddRow activates each copy it makes.
	/// </summary>
	public GameObject NormalItem;
	public GameObject ResourceItem;
    public DList Scroll;
    public UISprite FrameSprite;
    
    /// <summary>
    /// Holds the last height applied to the frame, which GetHeight returns.
    /// </summary>
    private float curHeight = 0f;
    private const float minHeight = 220;

    /// <summary>
    /// Copied into every row. A non-empty value lets unsatisfied rows show their goto button.
    /// </summary>
    private string dialogType = string.Empty;
	
	private RequirementsVO requirements;
	private CityDetail cityDetailVO;
	private PlayerVO playerVO;
	private AllianceBaseInfoVO allianceBaseInfoVO;
	private OWNORIGIN ownOrigin;
    /// <summary>
    /// Loaded lazily on first use and shared by every table, because they are static.
    /// </summary>
    private static UIAtlas powerAtlas = null;
    private static UIAtlas expBackAtlas = null;
    

    /// <summary>
    /// When true, the next fill removes all rows and instantiates new ones. When false, AddRow
    /// updates matching existing rows. It starts true so the first fill builds the rows.
    /// </summary>
    private bool m_clear = true;
    /// <summary>
    /// Remembers the mode of the last ResetTable so that a switch between resource-only and full
    /// mode forces a rebuild.
    /// </summary>
    private bool m_resourceOnly = false;

	public float GetHeight() {
		return this.curHeight;
	}

	public int GetRowCount() {
		return Scroll.NumItems;
	}

	private void SetHeight(float height) {
		// Skips the work when the height is unchanged. The height is applied as the frame sprite's
		// Y scale, not as a size.
		if(Mathf.Abs(this.curHeight - height) < float.Epsilon) return;
		this.curHeight = height;
        Vector3 localScale = this.FrameSprite.gameObject.transform.localScale;
		localScale.y = height;
        this.FrameSprite.gameObject.transform.localScale = localScale;
        this.FrameSprite.gameObject.transform.localPosition = new Vector3(0, 0, -0.2f);

	}

    /// <summary>
    /// The int overload matches when both amounts agree on being above zero, so a population
    /// requirement that appears or goes away forces a rebuild.
    /// </summary>
    bool IsDictionarySimilar(int first, int second)
    {
        return (first > 0) == (second > 0);
    }

    /// <summary>
    /// Two maps count as similar when they have the same keys and each key is zero in both or
    /// nonzero in both, whatever the actual amounts. {a:100} and {a:500} are similar, but {a:100}
    /// and {a:0} are not. A null on either side returns false, which forces a rebuild.
    /// </summary>
    bool IsDictionarySimilar(Dictionary<string, int> dict0,Dictionary<string,int> dict1)
    {
        if (dict0 == null || dict1 == null)
        {
            return false;
        }

        if (dict0.Count != dict1.Count)
        {
            return false;
        }
        foreach (KeyValuePair<String, int> kv in dict0)
        {
            if (!dict1.ContainsKey(kv.Key))
            {
                return false;
            }

            if (kv.Value == 0 && dict1[kv.Key] != 0)
            {
                return false;
            }

            if (kv.Value != 0 && dict1[kv.Key] == 0)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Similar requirement sets produce the same rows, so the rows can be reused. Dragon levels and
    /// alliance power are compared as well.
    /// </summary>
    bool IsRequirmentSimilar(RequirementsVO req0, RequirementsVO req1)
    {
        if (req0 == null || req1 == null)
        {
            return false;
        }
        return IsDictionarySimilar(req0.resources, req1.resources)
            && IsDictionarySimilar(req0.research, req1.research)
            && IsDictionarySimilar(req0.buildings, req1.buildings)
            && IsDictionarySimilar(req0.items, req1.items)
            && IsDictionarySimilar(req0.population, req1.population)
            && (req0.dragon_levels == req1.dragon_levels || IsDictionarySimilar(req0.dragon_levels, req1.dragon_levels))
            && IsDictionarySimilar(req0.alliancepower, req1.alliancepower);
    }

    public RequirementsVO Requirements {
        get {
            return this.requirements;
        }
        set {
            // The rebuild flag is decided before the old set is replaced. valid() then throws if
            // the owner references are missing, and it does so before any row is touched.
            // ResetTable runs in full mode here.
            m_clear = !IsRequirmentSimilar(this.requirements,value);
            this.requirements = value;
            this.valid();
            this.ResetTable();
        }
    }

    private CityDetail CityInstance {
        get {
            return cityDetailVO;
        }
        set {
            this.cityDetailVO = value;
            this.valid();
        }
    }

    private PlayerVO PlayerInstance {
        get {
            return playerVO;
        }
        set {
            this.playerVO = value;
            this.valid();
        }
    }

    private AllianceBaseInfoVO AllianceBaseInstance {
        get {
            return allianceBaseInfoVO;
        }
        set {
            this.allianceBaseInfoVO = value;
            this.valid();
        }
    }
    
    /// <summary>
    /// Stores the requirements, city and player, and fixes the origin to PALYERVO. Unlike the
    /// setter, it does not call valid(). Resetting m_clear afterwards means later ResetTable calls
    /// reuse rows unless the requirements or the mode change.
    /// </summary>
    public void SetData(RequirementsVO requirementsVO, CityDetail cityVO, PlayerVO playerVO, bool showResourceOnly = false, string type = "")
    {
        m_clear = !IsRequirmentSimilar(this.requirements,requirementsVO);
        this.requirements = requirementsVO;
		this.cityDetailVO = cityVO;
		this.playerVO = playerVO;
        this.ownOrigin = OWNORIGIN.PALYERVO;
        this.dialogType = type;
		this.ResetTable(showResourceOnly);
        m_clear = false;
    }

	/// <summary>
	/// Clears dialogType, so rows built for an alliance base never enable their goto button.
	/// </summary>
	public void SetData(RequirementsVO requirementsVO, AllianceBaseInfoVO alliancebaseInfo, bool showResourceOnly = false) {
        m_clear = !IsRequirmentSimilar(this.requirements,requirementsVO);
        this.dialogType = string.Empty;
		this.requirements = requirementsVO;
		this.allianceBaseInfoVO = alliancebaseInfo;
		this.ownOrigin = OWNORIGIN.ALLIANCEBASEVO;
		this.ResetTable(showResourceOnly);
        m_clear = false;
    }

    /// <summary>
    /// Throws unless the requirements and the references needed by the current own origin are set.
    /// </summary>
    private void valid() {
        // Player origin needs both player and city. Alliance origin needs only the alliance base
        // info.
        if (this.Requirements == null
            || (this.ownOrigin == OWNORIGIN.PALYERVO
                ? (this.PlayerInstance == null || this.CityInstance == null)
                : this.allianceBaseInfoVO == null)) {
            throw new MissingReferenceException("You need a PlayerVO instance or CityVO instance or RequirementVO instance");
        }
    }

    public void  Awake(){
        NormalItem.gameObject.SetActive(false);
        this.ResourceItem.gameObject.SetActive(false);
    }

    public void ResetTable(bool showResourceOnTableOnly = false){
        
        
        // The mode check is needed because resource-only and full tables hold different rows, and
        // label matching would otherwise leave stale rows behind.
        m_clear = m_clear || showResourceOnTableOnly != m_resourceOnly;
        m_resourceOnly = showResourceOnTableOnly;
        if(m_clear)
        {
            Scroll.RemoveAll(true);
        }

       // The fill order sets the row order: resources, then alliance power, research, buildings,
       // items, population and dragon levels.
       FillResources();
        if (!showResourceOnTableOnly) {
		FillAlliancePower();
		FillResearch();
        FillBuildings();
        FillItems();
        FillPopulation();
		FillDragonLevels();
	}
		
        float toSetHeight = (Scroll.NumItems)* ItemHeight + ScrollTop + ScrollBottom;
        SetHeight(Mathf.Max(toSetHeight, minHeight));
    }

    /// <summary>
    /// Walks ResourceType.RESOURCE_LIST rather than the requirement map, so only listed resources
    /// appear, and always in that list's order. Requirements of zero or less are skipped. A
    /// resource the owner lacks counts as 0.
    /// </summary>
    private void FillResources() {
		Dictionary<string, long> cResources = null;
		if (this.ownOrigin == OWNORIGIN.ALLIANCEBASEVO) {
			cResources = AllianceBaseInstance.resources;
		} else if(this.ownOrigin == OWNORIGIN.PALYERVO) {
			cResources = CityInstance.resources;
		}
        
        Dictionary<string, int> needRes = this.Requirements.resources;
        
        foreach(string item in ResourceType.RESOURCE_LIST) {
            if(needRes.ContainsKey(item)) {
                if(needRes[item] <= 0)  continue;
                string typeIcon = null;
                string typeLabel = null;

                // The key is title-cased with the current culture, so a key such as food would
                // give resource_Food_icon.
                typeIcon = "resource_"+Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(item) + "_icon";
                typeLabel = DI18n.T("common." + item);
                
                string req = Utils.FormattedNumber(needRes[item]);
                long curRes = cResources.ContainsKey(item)?cResources[item] : 0L;

                string curConvertedRes = string.Empty;
                
                // A zero owned amount goes through FormattedNumber, while a nonzero one goes
                // through NumSimlify. The required amount always uses FormattedNumber.
                if(curRes == 0) {
                    curConvertedRes = Utils.FormattedNumber(curRes);
                } else {
                    curConvertedRes = DOAMath.NumSimlify((long)curRes, true);
                }
                
                // A row is satisfied when owned is at least required. For example, 500 owned
                // against 500 required is satisfied.
                bool isOwEd = curRes >= needRes[item]; 

                AddRow(typeIcon, typeLabel, req, curConvertedRes, isOwEd, "resource", item);
            }
        }
    }



	/// <summary>
	/// Adds one row per required dragon type, comparing the required level with the city dragon's
	/// level.
	/// </summary>
	private void FillDragonLevels() {
		
		Dictionary<string, int> dragonLevels = this.requirements.dragon_levels;
		if (dragonLevels != null && dragonLevels.Count > 0) {			
			foreach(KeyValuePair<string, int> kvp in dragonLevels) {
				// A missing dragon counts as level 0. This row reads from the city when one is
				// set, whatever the own origin is.
				GreatDragon dragon = this.CityInstance == null ? null : this.CityInstance.GetDragonByType(kvp.Key);
				int level = dragon == null ? 0 : dragon.level;
				bool isOwned = level >= kvp.Value;

				AddRow("resource_Build_icon", DI18n.T("common.dragon-name."+ kvp.Key.ToLower()),
				       DI18n.T("common.level-abbreviation") + " " + kvp.Value.ToString(), 
				       DI18n.T("common.level-abbreviation") + " " + level.ToString(), 
				       isOwned, "dragon",kvp.Key);
			}
		}
	}

    /// <summary>
    /// Adds a row only for a positive requirement. The owned value is the alliance might of
    /// PlayerProxy's player, whatever the own origin is.
    /// </summary>
    private void FillAlliancePower() {
        int req = this.requirements.alliancepower;
		if (req > 0) {
                    long curAlliancePower = PlayerProxy.Instance.PlayerVO.alliance.might;
                    string curConvertedAlliancePower = DOAMath.NumSimlify((long)curAlliancePower, true);
                    
                    AddRow("power", DI18n.T("common.power"), req.ToString(), curConvertedAlliancePower,(curAlliancePower >= req),string.Empty,string.Empty);
            }
        }

    /// <summary>
    /// Unlike resources and items, every building entry gets a row, including zero levels. The
    /// owned value is the highest level of that building type at the origin. Alliance labels map
    /// the key through buildingType2string before building the text key.
    /// </summary>
    private void FillBuildings() {
        Dictionary<string, int> cBuilds =  this.Requirements.buildings;

        if(cBuilds.Count > 0) {
            foreach(KeyValuePair<string, int> kvp in cBuilds) {

                int cLevel = 0;
				string typeLabel = string.Empty;
				if (this.ownOrigin == OWNORIGIN.PALYERVO) {
					cLevel = CityInstance.GetMaxBuildingLevel(kvp.Key);
					typeLabel = DI18n.T("buildings." + kvp.Key.ToLower() + ".name");
				} else if (this.ownOrigin == OWNORIGIN.ALLIANCEBASEVO) {
					cLevel = AllianceBaseInstance.GetMaxBuildingLevel(kvp.Key);
					string type = AllianceBaseProxy.buildingType2string(kvp.Key);
					typeLabel = DI18n.T("buildings.alliance" + type + ".name");
				}


                bool isOwEd = cLevel >= kvp.Value;

                AddRow("resource_Build_icon", typeLabel, DI18n.T("common.level-abbreviation") + " " + kvp.Value.ToString(), DI18n.T("common.level-abbreviation") + " " + cLevel.ToString(), isOwEd, "building", kvp.Key);
            }
        }

    }

    /// <summary>
    /// Entries of zero or less are skipped. A null icon makes AddRow use the NormalItem template,
    /// so only the three named items get an icon row for a player.
    /// </summary>
    private void FillItems() {
        Dictionary<string, int> cItems =  this.Requirements.items;

        if(cItems.Count > 0) {
            foreach(KeyValuePair<string, int> kvp in cItems) {
                if(kvp.Value <= 0) continue;
                int cQuantity = 0;
				if (this.ownOrigin == OWNORIGIN.PALYERVO) {
					cQuantity = PlayerInstance.GetItemQuantity(kvp.Key);
				} else if (this.ownOrigin == OWNORIGIN.ALLIANCEBASEVO) {
					cQuantity = AllianceBaseInstance.GetItemQuantity(kvp.Key);
				}
                bool isOwEd = cQuantity >= kvp.Value;

                string name = DI18n.T("items." + kvp.Key.ToLower() + ".name");

                string iconName;
                // The first two keys must match exactly, while the scroll key is matched without
                // regard to case.
                if(kvp.Key == "CompletionGrant") {
                    iconName = "coppletiongrant_small";
                } else if(kvp.Key == "Obsidian") {
                    iconName = "obsidian";
                } else if(kvp.Key.ToLower() == "alliancebasescroll") {
                    iconName = "alliancebase_scroll";
                    name = DI18n.T("items.alliancebasescroll.name");
                } else {
                    iconName = null;
                }

				// For an alliance base, every item gets an alliancebase_ icon, which AddRow loads
				// from the ExpBack atlas.
				if (this.ownOrigin == OWNORIGIN.ALLIANCEBASEVO) {
					iconName = "alliancebase_" + kvp.Key.ToLower();
				}

                AddRow(iconName, name, Utils.FormattedNumber(kvp.Value), Utils.FormattedNumber(cQuantity), isOwEd, "item", kvp.Key);
            }
        }
    }

    /// <summary>
    /// Compares idle population with the requirement, with 0 when no city is set. The row is tagged
    /// building/Home for the goto flow.
    /// </summary>
    private void FillPopulation() {
        if(this.Requirements.population > 0) {
            
            int cPopulation = this.CityInstance == null ? 0 : this.CityInstance.idlePopulation;

            bool isOwEd = cPopulation >= this.Requirements.population;

            AddRow("resource_man_icon", DI18n.T("common.idle"), Utils.FormattedNumber(this.Requirements.population), Utils.FormattedNumber(cPopulation), isOwEd, "building", "Home");
        }
    }

    /// <summary>
    /// Research levels come from the player or the alliance base, and their labels use different
    /// text namespaces.
    /// </summary>
    private void FillResearch() {
        Dictionary<string, int> cResearch =  this.Requirements.research;
        
        if(cResearch.Count > 0) {
            foreach(KeyValuePair<string, int> kvp in cResearch) {

                int cLevel = 0;

				if (this.ownOrigin == OWNORIGIN.PALYERVO) {

					cLevel = this.playerVO.GetResearchLevel(kvp.Key);
					bool isOwEd = cLevel >= kvp.Value;
					AddRow("resource_Research_icon", DI18n.T("research." + kvp.Key + ".name"), DI18n.T("common.level-abbreviation") + " " + kvp.Value.ToString(), DI18n.T("common.level-abbreviation") + " " + cLevel.ToString(), isOwEd,"research",kvp.Key);
				} else if (this.ownOrigin == OWNORIGIN.ALLIANCEBASEVO) {
					cLevel = AllianceBaseInstance.GetResearchLevel(kvp.Key);
	                bool isOwEd = cLevel >= kvp.Value; 
					AddRow("resource_Research_icon", DI18n.T("allianceresearch." + kvp.Key + ".name"), DI18n.T("common.level-abbreviation") + " " + kvp.Value.ToString(), DI18n.T("common.level-abbreviation") + " " + cLevel.ToString(), isOwEd,"research", kvp.Key);
				}
            }
        }
    }


    private void AddToSelf(GameObject aGameObject)
    {
        Vector3 scaleVector = aGameObject.transform.localScale;
        Vector3 curr = aGameObject.transform.localPosition;
        aGameObject.transform.parent = this.gameObject.transform;
        aGameObject.transform.localScale = scaleVector;
        aGameObject.transform.localPosition = curr;
    }
    /// <summary>
    /// In rebuild mode it instantiates a template and appends it. In reuse mode it takes the first
    /// existing row whose label text equals typelabel, so labels must be unique and stable between
    /// fills. An unmatched row is dropped silently, with no row added.
    /// </summary>
    private void AddRow(string typeicon, string typelabel, string requiredlabel, string ownlabel, bool satisfactory, string type = "", string typename = ""){
        GameObject normalItem = null;
        RequirementsTableItem item = null;
        if (m_clear)
        {
            if (typeicon == null)
            {
                normalItem = GameObject.Instantiate(NormalItem) as GameObject;
                normalItem.SetActive(true);
            }
            else
            {
                normalItem = GameObject.Instantiate(ResourceItem) as GameObject;
                normalItem.SetActive(true);
                
            }
            Scroll.AddItem(normalItem);
            item = normalItem.GetComponent<RequirementsTableItem>();
        }
        else
        {
            for (int i = 0; i < Scroll.NumItems; ++i)
            {
                GameObject go = Scroll.GetItem(i);
                RequirementsTableItem rt = go.GetComponent<RequirementsTableItem>();
                if (rt.TypeNameLabel.text == typelabel)
                {
                    item = rt;
                    break;
                }
            }
        }
    
        if(item == null)
        {
            return;
        }
        
        if(typeicon != null) {
            // Icons with alliancebase_ use the ExpBack atlas. power uses the powerExp atlas at a
            // fixed 36x40 scale instead of pixel-perfect size. All other icons keep the row
            // sprite's own atlas.
            if (typeicon.Contains("alliancebase_")) {
                if (expBackAtlas == null)
                {
                        expBackAtlas = UnityEngine.Resources.Load<UIAtlas>("Atlases/ExpBack_Atlas");
                }
                
                item.TypeNameSprite.atlas = expBackAtlas;
                item.TypeNameSprite.spriteName = typeicon;
                item.TypeNameSprite.MakePixelPerfect();
            } else if (typeicon == "power") {
                if (powerAtlas == null)
                {
                    powerAtlas = UnityEngine.Resources.Load<UIAtlas>("Atlases/powerExp");
                }

                item.TypeNameSprite.atlas = powerAtlas;
                item.TypeNameSprite.spriteName = typeicon;
                
				item.TypeNameSprite.transform.localScale = new Vector3(36,40,1);
            } else {
                if(item.TypeNameSprite != null) {
                    item.TypeNameSprite.spriteName = typeicon;
                    item.TypeNameSprite.MakePixelPerfect();   
                }
            }
        }

        // One warm tint, with RGB 253, 226 and 172 out of 255, is used for all three labels.
        Color tvColor = new Color(253.0f / 255.0f, 226.0f / 255.0f, 172.0f / 255.0f);
        
        item.TypeNameLabel.text = typelabel;
        item.TypeNameLabel.color = tvColor;

        item.RequiredLabel.text = requiredlabel;
        item.RequiredLabel.color = tvColor;

        item.type = type;
        item.requireType = typename;
        item.dialogType = this.dialogType;
        item.OwnedSprite.spriteName = satisfactory ? "icon_satisfactory" : "icon_unsatisfactory";

        // The goto button is touched only while guidance tasks are open and the row has one. It is
        // shown only for unsatisfied rows in a table with a dialog type.
        if (ApplicationVO.isOpenGuidanceTask&& item.gotoButton != null){
            if (this.dialogType != string.Empty)
            {
                // Tests the sprite name set just above, which is the same as testing
                // !satisfactory.
                if (item.OwnedSprite.spriteName == "icon_unsatisfactory")
                {
                    item.gotoButton.gameObject.SetActive(true);
                }
                else {
                    item.gotoButton.gameObject.SetActive(false);
                }
            }
            else {
                item.gotoButton.gameObject.SetActive(false);
            }
        }

        
        item.OwnedSprite.MakePixelPerfect();
        item.OwnedLabel.text = ownlabel;
        item.OwnedLabel.color = tvColor;
    }
}

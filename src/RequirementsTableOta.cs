/*
 * Builds a scrolling table of altar stone requirements, with one row per stone kind whose required
 * amount is positive, showing the required and owned counts and a satisfied or unsatisfied icon.
 * SetData or the Requirements setter stores the data and calls ResetTable. When the new
 * requirements differ, ResetTable clears the list and clones rows from a hidden template. When
 * they match the old ones in keys and zero pattern, it finds the existing rows by label text and
 * updates them in place. The frame is then scaled to the row count, never below a minimum height.
 */
using System;
using System.Collections.Generic;
using PrivetorUtilities;
using UnityEngine;

// Helper script that creates a table based on the given RequirementVO
public class RequirementsTableOta : MonoBehaviour
{
    /// UI components set by the user
    /// -------------------------------------------
    public DList Scroll;
    public UISprite FrameSprite;
    /// <summary>
    /// Template row, hidden in Awake and cloned for each new row.
    /// </summary>
    public GameObject NormalItemOfOta;
    /// -------------------------------------------

    public const float FrameBgScaleYReduce = 5;
    public const float ScrollTop = 60;
    public const float ScrollBottom = 20;
    public const float ItemHeight = 35;
    private const float minHeight = 220;
    /// <summary>
    /// Copied into every row AddRow fills.
    /// </summary>
    private string dialogType = string.Empty;
	/// <summary>
	/// Last frame height applied; starts at 0, so the first SetHeight call always applies.
	/// </summary>
	private float curHeight;
    private RequirementsVO requirements;
    private CityDetail cityDetailVO;
    private PlayerVO playerVO;

    /// <summary>
    /// Order must match the names array in FillAlratStone, which is indexed with the same counter.
    /// </summary>
    private string[] RESOURCE_LIST = new string[] {
            "altar_blue_stone",
            "altar_purple_stone",
        };

    /// <summary>
    /// True makes ResetTable clear the list and AddRow create rows; false makes AddRow look up
    /// existing rows to update.
    /// </summary>
    private bool m_clear = true;

    public float GetHeight()
    {
        return this.curHeight;
    }
    public int GetRowCount()
    {
        return this.Scroll.NumItems;
    }

    private void SetHeight(float height)
    {
		// Skips the transform writes when the height is unchanged; the frame's Y scale serves as
		// its height.
		if (Mathf.Abs(curHeight - height) >= float.Epsilon) {
			curHeight = height;
			Vector3 scale = this.FrameSprite.gameObject.transform.localScale;
			scale.y = height;
			this.FrameSprite.gameObject.transform.localScale = scale;
			this.FrameSprite.gameObject.transform.localPosition = new Vector3(0, 0, -0.2f);
		}
    }

    private bool IsDictionarySimilar(Int64 first, Int64 second) {

        return true;
    }

    /// <summary>
    /// Compares keys and whether each value is zero, not the amounts: {blue:5} and {blue:9} match,
    /// {blue:5} and {blue:0} do not. A null side gives false, so the first data set always rebuilds
    /// the rows.
    /// </summary>
    private bool IsDictionarySimilar(Dictionary<string, Int64> dict0, Dictionary<string, Int64> dict1) {
        if (dict0 == null || dict1 == null) {
            return false;
        }
        if (dict0.Count != dict1.Count) {
            return false;
        }
        foreach (var item in dict0) {
            if (!dict1.ContainsKey(item.Key)) {
                return false;
            }
            if (item.Value == 0 && dict1[item.Key] != 0) {
                    return false;
            }
            if (item.Value != 0 && dict1[item.Key] == 0) {
                    return false;
            }
        }
        return true; 
    }

    private bool IsRequirmentSimilar(RequirementsVO req0, RequirementsVO req1) {
        if (req0 == null || req1 == null) {
            return false;
        }
        if (!IsDictionarySimilar(req0.reqstone, req1.reqstone)) {
            return false;
        }
        return true;
    }

    public RequirementsVO Requirements
    {
        get {
            return requirements;
        }
        set {
            // valid runs after the value is stored, so without player and city set it throws but
            // leaves the new requirements in place.
            this.m_clear = !IsRequirmentSimilar(requirements, value);
            this.requirements = value;
            this.valid();
            this.ResetTable();
        }
    }

    private CityDetail CityInstance
    {
        get {
			return cityDetailVO;
        }
        set {
			cityDetailVO = value;
            this.valid();
        }
    }

    private PlayerVO PlayerInstance
    {
        get {
			return playerVO;
        }
        set {
			playerVO = value;
            this.valid();
        }
    }

    public void SetData(RequirementsVO requirementsVO, CityDetail cityVO, PlayerVO playerVO, bool showResourceOnly = false, string type = "")
    {
        // Writes the backing fields directly, skipping the valid checks the property setters make.
        this.m_clear = !IsRequirmentSimilar(requirements, requirementsVO);
        this.requirements = requirementsVO;
        this.cityDetailVO = cityVO;
        this.playerVO = playerVO;

        this.dialogType = type;
        ResetTable(showResourceOnly);
        // Later ResetTable calls reuse the existing rows until the Requirements setter decides
        // otherwise.
        m_clear = false;
    }

    // Param check
    private void valid() {
        if (this.PlayerInstance == null || this.CityInstance == null || this.Requirements == null)
            throw new MissingReferenceException("You need a PlayerVO instance or CityVO instance or RequirementVO instance");
    }

    public void Awake() {
        // Keeps the template out of view; AddRow activates each clone.
        this.NormalItemOfOta.gameObject.SetActive(false);
    }

    public void ResetTable(bool showResourceOnTableOnly = false) {
        if(this.m_clear) {
            this.Scroll.RemoveAll(true);
        }

        this.FillAlratStone();

        // Two rows give 2*35+60+20 = 150, which Mathf.Max raises to 220.
        float height = this.Scroll.NumItems * ItemHeight + RequirementsTableOta.ScrollTop + RequirementsTableOta.ScrollBottom;
        // we will fill this table with rows at run time so we need to set it's height according to the row count
        this.SetHeight(Mathf.Max(height, minHeight));
    }

    private void FillAlratStone() {
        // With no stones no row is added; after a clear the table stays empty at the minimum
        // height.
        if (requirements.reqstone.Count == 0)
            return;

        string[] names = new string[] { "items.bluespirit.name", "items.purplespirit.name" };

        for(int intI = 0; intI < RESOURCE_LIST.Length; intI ++) {
            if(this.requirements.reqstone.ContainsKey(RESOURCE_LIST[intI])) {
                // Zero or negative amounts get no row; when updating in place, an existing row for
                // that stone keeps its old text.
                if (this.requirements.reqstone[RESOURCE_LIST[intI]] <= 0)
                    continue;

                string STR_REQUIRE = Utils.FormattedNumber(this.requirements.reqstone[RESOURCE_LIST[intI]]);

                long stoneQty = SanctuaryProxy.Instance.GetStoneQtyByName(RESOURCE_LIST[intI]);
                string STR_OWN = string.Empty;
                // Zero is shown through FormattedNumber, other amounts in the shortened NumSimlify
                // form.
                if (stoneQty == 0) {
                    STR_OWN = Utils.FormattedNumber(stoneQty);
                } else {
                    STR_OWN = DOAMath.NumSimlify(stoneQty, true);
                }
                // Satisfied when owned is at least required: owned 3, required 5 gives false and
                // shows the goto button.
                AddRow(RESOURCE_LIST[intI], DI18n.T(names[intI]), STR_REQUIRE, STR_OWN, (stoneQty >= this.requirements.reqstone[RESOURCE_LIST[intI]]), "ReqStone", RESOURCE_LIST[intI]);
            }
        }
    }

    private void AddRow(string typeicon, string typelabel, string requiredlabel, string ownlabel, bool satisfactory, string type = "", string typename = "") {
        GameObject gameObject = null;
        RequirementsTableItemOfOta item = null;

        // When clearing, a clone is only made for the "ReqStone" type, which FillAlratStone always
        // passes.
        if(this.m_clear) {
            if(type == "ReqStone") {
                gameObject = GameObject.Instantiate(this.NormalItemOfOta.gameObject) as GameObject;
                gameObject.SetActive(true);
            }

            Scroll.AddItem(gameObject);
            item = gameObject.GetComponent<RequirementsTableItemOfOta>();
        } else {
            // Matches rows by the translated label text; when none matches, item stays null and
            // nothing is drawn.
            for (int intI = 0; intI < Scroll.NumItems; intI++) {
                GameObject rowObject = Scroll.GetItem(intI);

                RequirementsTableItemOfOta rowItem = rowObject.GetComponent<RequirementsTableItemOfOta>();
                if (rowItem.TypeNameLabel.text == typelabel) {
                    item = rowItem;
                    break;
                }
            }
        }

        if (item == null)
            return;

        if (typeicon != null && item.LodItemIcon != null) {
            item.LodItemIcon.spriteName = typeicon;
        }

        Color labelColor = new Color(253.0F/255.0F, 226.0F/255.0F, 172.0F/255.0F);

        // The goto button shows only while the requirement is unmet.
        item.GogoButton.gameObject.SetActive(!satisfactory);
        item.TypeNameLabel.text = typelabel;
        item.TypeNameLabel.color = labelColor;
        item.RequiredLabel.text = requiredlabel;
        item.RequiredLabel.color = labelColor;
        item.type = type;
        item.requireType = typename;
        item.dialogType = dialogType;

        item.OwnedSprite.spriteName = satisfactory ? "icon_satisfactory" : "icon_unsatisfactory";
        // Resizes the sprite to the newly set image.
        item.OwnedSprite.MakePixelPerfect();
        item.OwnedLabel.text = ownlabel;
        item.OwnedLabel.color = labelColor;
    }
}

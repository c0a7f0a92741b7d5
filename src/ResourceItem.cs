/*
 * Renders one resource row. UpdateContent casts the row data to ResourceInfo and assigns it to the
 * write-only recInfo property, whose setter fills production, owned, capacity and upkeep labels,
 * the sprite and title, then re-centres the label group. SetProduction sums several entries of the
 * rate dictionary into one hourly figure; which entries take part depends on whether the resource
 * is gold and on the WILD_PRODUCTION_CHANGE feature flag. Boost raises OnBoost, which SetHandlers
 * sets to the "ClickItem" handler.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PrivetorUtilities;


public class ResourceItem : DListItem
{
    public UILabel cap; //Capacity
    public UILabel upkeep;  //Consumption
    public UILabel owned; //Your Gold/Food
    public UILabel product; //Wheat Farm
    public UILabel upkeepContent; //Upkeep 123423/hr
    public GameObject group;
    public static string TypeName = "ResourceItem";
    
    public event EventHandler<ListItem.ItemEventArgs> OnBoost;
    
    protected ResourceInfo recInfo
    {
        set
        {
            // offset adds up the height of the visible lines: 79 to start, 25 more for the
            // capacity line (non-gold) and 25 more for the upkeep line. Food with upkeep gives
            // 129, so pos = (166 - 129) / 2 - 5 = 13.5; gold without upkeep gives 79, so pos =
            // 38.5.
            int offset = 79;
            if (value.name == "gold")
            {
                cap.gameObject.SetActive(false);
            }
            else
            {
                offset += 25;
                cap.gameObject.SetActive(true) ;
            }

            SetProduction(value);
            SetOwn(value);
            SetCapacity(value);
            upkeep.gameObject.SetActive(false);

            // The upkeep line appears only when rate has "unit_consumption"; SetUpkeep then also
            // reads "stationed_consumption".
            if (value.rate.ContainsKey("unit_consumption"))
            {
                upkeepContent.gameObject.SetActive(true);
                offset += 25;
                SetUpkeep(value);
            }
            else
            {
                upkeepContent.gameObject.SetActive(false);
            }

            image.spriteName = value.image;
            title.text = DI18n.T("common." + value.name);
            float pos = (166 - offset) / 2.0f - 5;
            group.transform.localPosition = new Vector3(0 , -pos, 0);
        }
    }


    /// <summary>
    /// Inside ResourceItem the bare name EventArgs refers to this nested class, not
    /// System.EventArgs.
    /// </summary>
    public class EventArgs : System.EventArgs
    {
        private int m_type;
        public EventArgs(int type)
        {
            m_type = type;
        }

        public int Type
        {
            get { return m_type; }
        }
    }

    public class ResourceInfo
    {
        public Dictionary<string, long> rate;
        public long owned;
        public string type;
        public string image;
        public string name;
    }


    /// <summary>
    /// Any name other than the four listed gives an empty string.
    /// </summary>
    private string getResourceName(string name)
    {
        string resname = string.Empty;
        switch (name)
        {
			case "pearl":
				resname = "water"; break;
			case "seed":
				resname = "nightshade"; break;
			case "geodes":
				resname = "earth"; break;
			case "brimstone":
				resname = "fire"; break;
        }
        return resname;
    }

   

    private void SetProduction(ResourceInfo info)
    {
        Dictionary<string, long> resInfo = info.rate;
        product.text = DI18n.T("dialogs.tab.production") + ":  ";
        long baseResourceProduction;
        long wheatFarmProduction;
        long wildernessBonus;
        long boostProduction;
        long researchProduction;
        long allianceBonusProduction;
        //General skill resource bonus;
        long generalResourceBonus;

        long generalBuffResearch;

        // Gold uses only production, the boost percentage and the alliance bonus; every other term
        // is zero.
        if(info.name == "gold")
        {
            baseResourceProduction = resInfo["production"];
            wildernessBonus = 0;
            researchProduction = 0;
            // Percentages are applied with integer division: production 1000 and boosts 25 give
            // 250.
            boostProduction = resInfo["boosts"] * baseResourceProduction / 100;
            wheatFarmProduction = 0;
		    allianceBonusProduction = resInfo["alliance_base_research"];
        }
        else if(ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.WILD_PRODUCTION_CHANGE))
        {

            baseResourceProduction = resInfo["production"] + resInfo["base_rate"];
            // With the flag on, the research and boost percentages apply to base plus wilderness:
            // base 1000, wilderness 200 and research 10 give 120, where the flag-off branch gives
            // 100.
            researchProduction = resInfo["research"] * (baseResourceProduction + resInfo["wilderness"]) / 100;
            wildernessBonus = resInfo["wilderness"];
            boostProduction = resInfo["boosts"] * (baseResourceProduction + resInfo["wilderness"]) / 100;
            if (info.name == "food")
            {
                // For food this consumption is subtracted from the total at the final sum.
                wheatFarmProduction = resInfo["unit_consumption"] + resInfo["stationed_consumption"];
            }
            else
            {
                wheatFarmProduction = 0;
            }
            allianceBonusProduction = resInfo["alliance_base_research"];

        }
        else
        {
            baseResourceProduction = resInfo["production"] + resInfo["base_rate"];
            researchProduction = resInfo["research"] * (baseResourceProduction) / 100;
            wildernessBonus = resInfo["wilderness"];
            boostProduction = resInfo["boosts"] * (baseResourceProduction) / 100;
            if (info.name == "food")
            {
                wheatFarmProduction = resInfo["unit_consumption"] + resInfo["stationed_consumption"];
            }
            else
            {
                wheatFarmProduction = 0;
            }
            allianceBonusProduction = resInfo["alliance_base_research"];
        }

       //calculate generalResoucre bonus.
       generalResourceBonus = (long)(Mathf.FloorToInt((float)GeneralProxy.Instance.ResourceBonus(info.name) * baseResourceProduction));

       // The general bonus is the proxy's multiplier for this resource times the base production,
       // floored. Example: base 1000, research 100, wilderness 200, boosts 250, general 0.05 → 50,
       // consumption 300, alliance 40 give 1000+100+200+250+50-300+40 = 1340.
       generalBuffResearch = baseResourceProduction + researchProduction + wildernessBonus + boostProduction + generalResourceBonus - wheatFarmProduction + allianceBonusProduction;
        
        product.text += PrivetorUtilities.Utils.FormattedNumber(generalBuffResearch) + "/hr";
    }

    private void SetOwn(ResourceInfo info)
    {
        owned.text = DI18n.T("common.resource.owned") + "  " + PrivetorUtilities.Utils.NumSimlify2(info.owned);
    }

    private void SetCapacity(ResourceInfo info)
    {
        // rate must hold "capacity" for every resource, gold included, because this runs even when
        // the label is hidden.
        cap.text = DI18n.T("common.capacity") + ":  " + PrivetorUtilities.Utils.FormattedNumber(info.rate["capacity"]);
    }

    private void SetUpkeep(ResourceInfo info)
    {
        upkeepContent.text = DI18n.T("common.upkeep") + ":  " + PrivetorUtilities.Utils.FormattedNumber( info.rate["unit_consumption"] + info.rate["stationed_consumption"]) + "/hr";
    }



    public override void UpdateContent()
    {
        recInfo = (ResourceInfo)rowData;
    }

    public void Boost()
    {
        // The boost event carries this row's data with a quantity of 1.
        OnBoost(this, new ListItem.ItemEventArgs(rowData, 1));
    }
    
    public override string Type
    {
        get
        {
            return TypeName;
        }
    }

    public override void SetHandlers(Dictionary<string, System.EventHandler<ListItem.ItemEventArgs>> handlers)
    {
        // Assignment replaces any handlers already on OnBoost; the dictionary indexer throws
        // KeyNotFoundException if "ClickItem" is absent.
        OnBoost = handlers["ClickItem"]; 
    }
}

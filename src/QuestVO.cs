/*
 * Holds one quest's data, filled either field by field or copied from a protocol quest by the
 * second constructor. That constructor copies the scalar fields and turns the reward pair list
 * into a dictionary. It copies prereqs and reward items into arrays only when they are present,
 * and it splits reward_armor into a single key/value entry. Setting rewardItemManifests rebuilds
 * the display string that GetRewardString returns; until that setter runs, GetRewardString returns
 * null.
 */
using PrivetorUtilities;
using System;
using System.Collections.Generic;

public class QuestVO
{
    public string name;
    public bool recommended;
    public string category;
    public string image;
    public string avatar;
    public Dictionary<string, int> reward;
    public Dictionary<string, string> reward_armor;
    public string[] prereqs;
    public string[] reward_items;
    public bool completed;
    public int task_amount;
    public string task_type;
    public string task_affects;
    public string title;
    public string description;
    public string objectives;
    public string howto;

    public Dictionary<ItemManifestVO, int> _rewardItemManifests;

    public bool IsRecommended = false;

    public QuestVO() { }

    public QuestVO(privetor.QuestVO protoVO)
    {
        this.name = protoVO.name;
        this.category = protoVO.category;
        this.avatar = protoVO.avatar;
        this.image = protoVO.image;
        this.task_amount = protoVO.task_amount;
        this.reward = new Dictionary<string, int>();
        this.reward_armor = new Dictionary<string, string>();

        // A repeated key in the protocol reward list makes Dictionary.Add throw.
        foreach (privetor.StringIntPair pair in protoVO.reward)
        {
            this.reward.Add(pair.key, pair.value);
        }

        this.category = protoVO.category;

        if (protoVO.reward_items != null)
        {
            this.reward_items = protoVO.reward_items.ToArray();
        }

        if (protoVO.prereqs != null)
        {
            this.prereqs = protoVO.prereqs.ToArray();
        }

        if (!String.IsNullOrEmpty(protoVO.reward_armor))
        {
            // "a:b" gives key a and value b. Only the first two parts are used, and a string with
            // no colon throws when index 1 is read.
            string[] reward_armor_items = protoVO.reward_armor.Split(':');
            this.reward_armor.Add(reward_armor_items[0], reward_armor_items[1]);
        }
    }

    public Dictionary<ItemManifestVO, int> rewardItemManifests
    {
        get
        {
            return this._rewardItemManifests;
        }

        set
        {
            this._rewardItemManifests = value;

            // The string is rebuilt from scratch on every set, so an earlier value never carries
            // over.
            this.rewardString = String.Empty;
            foreach (KeyValuePair<ItemManifestVO, int> kvPair in this._rewardItemManifests)
            {
                // Entries without a name are labelled with the localized "common.<type>" text;
                // named entries use the item's title.
                if (String.IsNullOrEmpty(kvPair.Key.name))
                {
                    this.rewardString += DI18n.T("common." + kvPair.Key.type) + ": " + Utils.FormattedNumber(kvPair.Value) + ", ";
                }
                else
                {
                    this.rewardString += kvPair.Key.title + ": " + Utils.FormattedNumber(kvPair.Value) + ", ";
                }
            }
            // Removes the trailing ", ". For example, "A: 5, B: 3, " becomes "A: 5, B: 3", and an
            // empty dictionary leaves an empty string.
            if (this.rewardString.Length >= 2)
            {
                this.rewardString = this.rewardString.Substring(0, this.rewardString.Length - 2);
            }
        }
    }

    private string rewardString = null;

    public string GetRewardString()
    {
        return this.rewardString;
    }
}

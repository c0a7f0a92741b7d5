/*
 * Shows one row of the AvA leaderboard: UpdateContent reads an ItemData from the base item's Data
 * and copies its index, name, realm, score and flag into the row's labels and flag view.
 */
using UnityEngine ;
using System ;
using System.Collections.Generic ;

public class AvALeaderboardListItem : DListItem
{
	public UILabel LABEL_INDEX ;
	public UILabel LABEL_NAME ;
	public UILabel LABEL_DIFFICULTY ;
	public UILabel LABEL_SCORE ;
    public AllianceFlagView FLAG_VIEW;
    public bool usable = true;

    /// <summary>
    /// Row payload; every value, the score included, arrives as a preformatted string.
    /// </summary>
    public class ItemData
    {
        public string m_id;
        public string m_name;
        public string m_realmName;
		public string m_score;
        public AllianceVO.FlagVO m_flag;
    }

	public static string TypeName = "AvALeaderboardListItem";

    /// <summary>
    /// Every instance reports the shared TypeName.
    /// </summary>
    public override string Type 
	{
	    get
		{ 
			return TypeName; 
		}
	}

	/**
	 * UnityEngine
	 */
    protected override void Awake()
    {
		base.Awake();

    }

    private void Start() {
	}

	public override void UpdateContent()
	{
        // Data is expected to be ItemData. Anything else would make l_item null and throw below.
        ItemData l_item = base.Data as ItemData;

		LABEL_INDEX.text =l_item.m_id;
		LABEL_NAME.text = l_item.m_name;
        // The parenthesised form is only used when a realm name is present.
        if (l_item.m_realmName != null)
        {
		    LABEL_DIFFICULTY.text = "("+l_item.m_realmName+")";
        }
        else
        {
            // With no realm name, the label gets null rather than "()".
            LABEL_DIFFICULTY.text = l_item.m_realmName;
        }

		LABEL_SCORE.text = l_item.m_score;

        // With no flag, FLAG_VIEW keeps whatever it showed before.
        if (l_item.m_flag != null)
        {
            FLAG_VIEW.SetFlag(l_item.m_flag);
        }
	}

    /// <summary>
    /// The handlers are accepted, but none are attached to this row.
    /// </summary>
    public override void SetHandlers(Dictionary<string, EventHandler<ListItem.ItemEventArgs>> handlers)
    {
        if (handlers != null)
        {
        }
    }


}

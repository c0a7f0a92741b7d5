/*
 * Builds the AvA battle reward dialog. The dialog sets its captions and theme art, and
 * InitPopupFrameBounds confines the item popup frame to the table's visible area. Each
 * AvABattleRewardGroup row shows one reward tier: it computes the score needed, marks the tier as
 * reached or not, and fills a reusable grid with AvABattleRewardItem cells. It then sizes its
 * mask, background and separator to the grid's row count and reports the total in item_height.
 * Item cells pass clicks up through ItemClickHandler.
 */
using PrivetorUtilities;
using System;
using UnityEngine;

public class AvABattleRewardDialog : MonoBehaviour {
    public TableView tableView;
    public AvABattleRewardGroup itemTemplate;
    public AvARewardItemPopupFrame popupFrame;
    public UILabel titleLabel;
    public UILabel tipLabel;
    public LoadTexture themeTexture;

    private void Awake()
    {
        this.titleLabel.text = PrivetorUtilities.DI18n.T("common.reward");
        this.tipLabel.text = PrivetorUtilities.DI18n.T("ava.reward.description");
        this.themeTexture.spriteName = "ava_reward";
    }
    public void InitPopupFrameBounds()
    {
        Transform transform = this.tableView.transform;
        Vector3 min = transform.transform.localPosition;
        // clipRange z and w are the clip width and height, so the bounds run from the table's
        // origin down by the height and right by the width; an origin of (0,0) with a 400×300 clip
        // gives min (0,−300) and max (400,0).
        min.y -= this.tableView.dragPanel.panel.clipRange.w;
        Vector3 max = transform.transform.localPosition;
        max.x += this.tableView.dragPanel.panel.clipRange.z;
        Bounds displayBounds = new Bounds {
            min = min,
            max = max
        };
        this.popupFrame.DisplayBounds = displayBounds;
    }

   
}

public class AvABattleRewardGroup : ListItem
{
    public static string TypeName = "AvABattleRewardGroup";

    public ItemsGrid itemsGrid;
    public UISprite chestIcon;
    public UILabel tipLabel;
    public UILabel scoreLabel;
    public UISprite gotFlagIcon;
    public UISprite sprMask;
    public UISprite sprBkgnd;
    public GameObject line;

    /// <summary>
    /// Set by the last UpdateContent call and zero before the first one.
    /// </summary>
    public float item_height = 0;

    public AvABattleRewardItem itemTemplate;

    // Callback when an item in the item grid is clicked
    public System.Action<AvARewardItemInfoPanel.ItemVO, Transform> ItemClickHandler;

    public override string Type
    {
        get
        {
            return TypeName;
        }
    }

    public void UpdateContent(AvAProxy.Status.RoundRewards vo, int allianceScore)
    {
        // vo.score is scaled by the round's total score and truncated to int, so 0.25 of 10000
        // requires 2500.
        int score = (int)(vo.score * AvAProxy.Instance.TotalScoreOfThisRound);
        // Reaching exactly the required score counts as earned.
        bool flag = allianceScore >= score;

        this.tipLabel.text = PrivetorUtilities.DI18n.T("common.required") + ": " + PrivetorUtilities.Utils.FormattedNumber((long)score);
        this.tipLabel.color = flag?Color.green:Color.red;

        this.scoreLabel.text = PrivetorUtilities.DI18n.T("common.score") + ": " + PrivetorUtilities.Utils.FormattedNumber((long)allianceScore);

        if (flag)
        {
            chestIcon.spriteName = "countdowngift_open";
            chestIcon.color = new Color(1, 1, 1, 1);
        }
        else
        {
            chestIcon.spriteName = "countdowngift";
            chestIcon.color = new Color(0.50196078431372549019607843137255f, 0.50196078431372549019607843137255f, 0.50196078431372549019607843137255f, 1);
        }
        this.gotFlagIcon.gameObject.SetActive(flag);

        // Cells from earlier calls are reused by index and only missing ones are instantiated, so
        // reused objects must be reactivated.
        this.itemsGrid.Reset();
        this.itemsGrid.ResetPos();

        var count = vo.items.Count;

        int index = 0;
        foreach (var item in vo.items)
        {
            var obj = this.itemsGrid.TryGetItem(index);
            AvABattleRewardItem itemVO;
            if (obj == null)
            {
                itemVO = (AvABattleRewardItem) Instantiate(this.itemTemplate);
                this.itemsGrid.AddItem(itemVO.gameObject);
            }
            else
            {
                obj.SetActive(true);
                this.itemsGrid.AddItem(obj);
                itemVO = obj.GetComponent<AvABattleRewardItem>();
            }
            ShopItemVO shopVO = ItemProxy.getInstance().GetShopItemByName(item.Key, string.Empty, false);
            // A fresh ShopItemVO carries the reward count in ownedNum, which leaves the object
            // returned by ItemProxy unchanged.
            ShopItemVO newVo = new ShopItemVO();
            newVo.name = shopVO.name;
            newVo.icon = shopVO.icon;
            newVo.ownedNum = item.Value;

            itemVO.updateContent(newVo);
            itemVO.ClickHandler = ItemClickHandler;

            ++index;
        }

        // Rows are rounded up: 7 items at 4 per line give 1 row with a remainder, so 2 rows.
        int l = count / ItemsGrid.maxPerline;
        if (count % ItemsGrid.maxPerline != 0)
            ++l;

        Vector3 ls = new Vector3();
        // Heights stack on the grid height: with 2 rows of 100 units, the mask is 210, the
        // background 266, the separator sits at −346 and item_height is 360.
        float spritHight = l * (ItemsGrid.cellHeight + ItemsGrid.cellPaddingVertical);
        ls = sprMask.gameObject.transform.localScale;
        ls.y = spritHight + 10;
        this.sprMask.gameObject.transform.localScale = ls;
        // The mask covers the grid only while the tier is not reached.
        this.sprMask.gameObject.SetActive(!flag);
        spritHight += 66;
        ls = sprBkgnd.transform.localScale;
        ls.y = spritHight;
        sprBkgnd.transform.localScale = ls;
        ls = line.transform.localPosition;
        ls.y = -(spritHight + 80);
        line.transform.localPosition =ls;
        this.item_height = spritHight + 94;
    }
}

public class AvABattleRewardItem : MonoBehaviour
{
	public LoadTexture itemIcon;
	public UILabel itemCount;
	public ShopItemVO itemVo;

	/// <summary>
	/// Set by the group to its ItemClickHandler; it may be null, which OnClicked checks.
	/// </summary>
	public System.Action<AvARewardItemInfoPanel.ItemVO, Transform> ClickHandler;

	public void updateContent(ShopItemVO vo)
	{
		this.itemVo = vo;
		itemIcon.spriteName = vo.icon;
		itemCount.text = "x"+vo.ownedNum;
	}

	private void OnClicked()
	{
		if(ClickHandler != null)
		{
			// The reward data is copied into the popup's ItemVO, and the icon's transform is
			// passed along with it to the handler.
			var itemVO = new AvARewardItemInfoPanel.ItemVO();
			itemVO.name = itemVo.name;
			itemVO.icon = itemVo.icon;
			itemVO.count = itemVo.ownedNum;
			ClickHandler(itemVO, itemIcon.transform);
		}
	}
}

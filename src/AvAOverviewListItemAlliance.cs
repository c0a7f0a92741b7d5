/*
 * Shows one alliance row in the overview list: a header with name, power, score, buff percentages
 * and flag, a lower panel listing each buff, and a score bar. UpdateContent fills all of it from
 * m_data, reusing the template buff widgets plus cached clones. Fold runs an iTween value tween
 * between the collapsed and expanded heights. Each onupdate step resizes the lower panel's clip
 * rectangle, stores the height in m_data and raises FoldHandler so the owning list can lay out
 * again. Awake must run before Init and UpdateContent, because it captures the fold button
 * position, arrow scale and full bar width they rely on.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using PrivetorUtilities;

public class AvAOverviewListItemAlliance : DListItem 
{
	public UIPanel LOWER_PANEL;
	public UIImageButton fold_bt;
	public UISprite fold_img;
	public UISprite line_img;

	//upper regiion
	public UILabel AllianceName;
	public UILabel AlliancePower;
	public UILabel Score;
	public UILabel ScoreIncrement;
	public UILabel AttackTitle;
	public UILabel DefenseTitle;
	public UILabel LifeTitle;
	public UILabel SpeedTitle;

	public UILabel BuffsTitle;
	public UILabel SourceTitle;
	public UILabel CDTitle;
	public UILabel ValueTitle;
	
	public UILabel AttackBuff;
	public UILabel LifeBuff;
	public UILabel RangeBuff;
	public UILabel SpeedBuff;

	//lower region
	public UISprite PlayerBuffSprite;
	public UILabel PlayerBuffName;
	public UILabel PlayerBuffPoints;
	public UILabel PlayerBuffResource;
	public UILabel PlayerBuffTimeleft;

	public AllianceFlagView FlagView;
	public Transform ScrollFill;

	/// <summary>
	/// ShowType only ever yields Fold_both or UnFold_both, derived from folded.
	/// </summary>
	private enum PopupShowType
	{
		None,
		Fold_both,
		UnFold_both
	}

	/// <summary>
	/// True while a fold tween runs; Fold ignores calls until updatecomplete or ResetHeight clears
	/// it.
	/// </summary>
	private bool _moving = false;
	public static string TypeName = "AvAOverviewListItemAlliance";
	public AvAProxy.OverviewAllianceInfo m_data;

	/// <summary>
	/// Expanded extra height is 1 + 40 per buff + 40 for the title row; with 3 buffs that is 1 +
	/// 120 + 40 = 161, so the row tweens from 200 to 361.
	/// </summary>
	const float HeightPerTileInfo = 40;
	const float MinimalHeightOfClippingRegion = 1.0f;
	const float HeightTitleOfTileInfo = 40;

	/// <summary>
	/// Vertical position and width of the lower panel's clip rectangle; the collapsed row height is
	/// INIT_ITEM_HEIGHT.
	/// </summary>
	const float InitLowerAreaClippingY = 67;
	const float InitLowerAreaClippingW = 2000;
	const float INIT_ITEM_HEIGHT = 200f;

	/// <summary>
	/// Read by UpdateFoldButtonPos to push the fold button down by the height gained over the
	/// collapsed size.
	/// </summary>
	public float CurrentHeight = INIT_ITEM_HEIGHT;

	private float destExpandingHeight = MinimalHeightOfClippingRegion;
	public event EventHandler< ListItem.ItemEventArgs > FoldHandler;
	/// <summary>
	/// True means collapsed; Fold flips it as a tween starts, not when it ends.
	/// </summary>
	private bool folded = true;
	/// <summary>
	/// Captured once in Awake so later arrow flips and button moves always start from the prefab
	/// values.
	/// </summary>
	private Vector3 m_foldBtnInitPos;
	private float m_foldImgInitScaleY;
	private float m_scrollFillWidth;

	public override string Type
	{
		get	{ return TypeName; }
	}
	
	/// <summary>
	/// Puts the arrow in its folded orientation (negated y scale) and resets the height; it does
	/// not touch the clip rectangle or folded.
	/// </summary>
	public void Init()
	{
		CurrentHeight = INIT_ITEM_HEIGHT;
		Vector3 foldImgNewScale = fold_img.transform.localScale;
		foldImgNewScale.y = -m_foldImgInitScaleY;
		fold_img.transform.localScale = foldImgNewScale;
	}

	protected override void Awake()
	{
		base.Awake();
		m_foldBtnInitPos = fold_bt.transform.localPosition;
		m_foldImgInitScaleY = fold_img.transform.localScale.y;

		AttackTitle.text = DI18n.T("common.attack");
		DefenseTitle.text = DI18n.T("common.defense");
		LifeTitle.text = DI18n.T("common.life");
		SpeedTitle.text = DI18n.T("common.speed");
		BuffsTitle.text = DI18n.T("dialogs.title.buff");
		SourceTitle.text = DI18n.T("common.source");
		CDTitle.text = DI18n.T("common.timeleft");
		ValueTitle.text = DI18n.T("common.value");
		// Full bar width, used in UpdateContent as the width for a score equal to the round total.
		m_scrollFillWidth = ScrollFill.localScale.x;
	}
	
	/// <summary>
	/// Parallel clone lists: index k holds the widgets for buff k + 1. They persist across
	/// refreshes and are only hidden, not destroyed, here.
	/// </summary>
	List< GameObject > playerBuffSpriteItems = new List<GameObject>();
	List< GameObject > playerBuffNameItems = new List<GameObject>();
	List< GameObject > playerBuffPointsItems = new List<GameObject>();
	List< GameObject > playerBuffResItems = new List<GameObject>();
	List< GameObject > playerBuffTimeItems = new List<GameObject>();

	private PopupShowType ShowType()
	{
		if (folded == true)
		{
			return PopupShowType.Fold_both;
		}
		else
		{
			return PopupShowType.UnFold_both;
		}
	}

	public override void UpdateContent()
	{
		base.UpdateContent();
		AllianceName.text = m_data.m_alliance.name;
		AlliancePower.text = DI18n.T("common.power") + ": " + Utils.FormattedNumber(m_data.m_alliance.might); 
		Score.text = DI18n.T("common.score") + ": " + m_data.m_score;
		ScoreIncrement.text = "+" + m_data.m_scoreIncrement + "/s";

		AttackBuff.text = m_data.m_attackBuff + "%";
		LifeBuff.text = m_data.m_lifeBuff + "%";
		// RangeBuff is filled from the defense buff value.
		RangeBuff.text = m_data.m_defenseBuff + "%";
		SpeedBuff.text = m_data.m_speedBuff + "%";
		if (m_data.m_alliance.flag != null)
		{
			FlagView.SetFlag(m_data.m_alliance.flag);
		}

		// The first buff reuses the template widgets; buff i > 0 uses cached clone i - 1. Widgets
		// left over from a refresh with more buffs are hidden below.
		for (int i = 0; i < m_data.m_buffs.Count; ++i)
		{
			UISprite tileBuffSprite = PlayerBuffSprite;
			UILabel tileBuffName = PlayerBuffName;
			UILabel tileBuffPoints = PlayerBuffPoints;
			UILabel tileBuffRes = PlayerBuffResource;
			UILabel tileBuffTime = PlayerBuffTimeleft;

			if (i > 0)
			{
				// Reuse cached clone i - 1 if there is one, otherwise clone the template; since i
				// rises by one, a new clone is always appended at index i - 1.
				GameObject tileBuffSpriteItem = playerBuffSpriteItems.Count > i - 1 ? playerBuffSpriteItems[i - 1] : UnityEngine.Object.Instantiate(PlayerBuffSprite.gameObject) as GameObject;
				GameObject tileBuffNameItem = playerBuffNameItems.Count > i - 1 ? playerBuffNameItems[i - 1] : UnityEngine.Object.Instantiate(PlayerBuffName.gameObject) as GameObject;
				GameObject tileBuffPointsItem = playerBuffPointsItems.Count > i - 1 ? playerBuffPointsItems[i - 1] : UnityEngine.Object.Instantiate(PlayerBuffPoints.gameObject) as GameObject;
				GameObject tileBuffResItem = playerBuffResItems.Count > i - 1 ? playerBuffResItems[i - 1] : UnityEngine.Object.Instantiate(PlayerBuffResource.gameObject) as GameObject;
				GameObject tileBuffTimeItem = playerBuffTimeItems.Count > i - 1 ? playerBuffTimeItems[i - 1] : UnityEngine.Object.Instantiate(PlayerBuffTimeleft.gameObject) as GameObject;

				if (playerBuffSpriteItems.Count <= i - 1)
				{
					playerBuffSpriteItems.Add(tileBuffSpriteItem);
					playerBuffNameItems.Add(tileBuffNameItem);
					playerBuffPointsItems.Add(tileBuffPointsItem);
					playerBuffResItems.Add(tileBuffResItem);
					playerBuffTimeItems.Add(tileBuffTimeItem);

					tileBuffSpriteItem.transform.parent = PlayerBuffSprite.transform.parent;
					tileBuffNameItem.transform.parent = PlayerBuffName.transform.parent;
					tileBuffPointsItem.transform.parent = PlayerBuffPoints.transform.parent;
					tileBuffResItem.transform.parent = PlayerBuffResource.transform.parent;
					tileBuffTimeItem.transform.parent = PlayerBuffTimeleft.transform.parent;

					tileBuffSpriteItem.transform.localScale = PlayerBuffSprite.transform.localScale;
					tileBuffNameItem.transform.localScale = PlayerBuffName.transform.localScale;
					tileBuffPointsItem.transform.localScale = PlayerBuffPoints.transform.localScale;
					tileBuffResItem.transform.localScale = PlayerBuffResource.transform.localScale;
					tileBuffTimeItem.transform.localScale = PlayerBuffTimeleft.transform.localScale;

					tileBuffSpriteItem.transform.localPosition = PlayerBuffSprite.transform.localPosition;
					tileBuffNameItem.transform.localPosition = PlayerBuffName.transform.localPosition;
					tileBuffPointsItem.transform.localPosition = PlayerBuffPoints.transform.localPosition;
					tileBuffResItem.transform.localPosition = PlayerBuffResource.transform.localPosition;
					tileBuffTimeItem.transform.localPosition = PlayerBuffTimeleft.transform.localPosition;

					// Each clone row sits 40 units per index below the template, e.g. buff i = 3
					// at -120.
					tileBuffSpriteItem.transform.localPosition += new Vector3(0, -40 * i, 0);
					tileBuffNameItem.transform.localPosition += new Vector3(0, -40 * i, 0);
					tileBuffPointsItem.transform.localPosition += new Vector3(0, -40 * i, 0);
					tileBuffResItem.transform.localPosition += new Vector3(0, -40 * i, 0);
					tileBuffTimeItem.transform.localPosition += new Vector3(0, -40 * i, 0);

				}

				tileBuffSprite = tileBuffSpriteItem.GetComponent<UISprite>();
				tileBuffName = tileBuffNameItem.GetComponent<UILabel>();
				tileBuffPoints = tileBuffPointsItem.GetComponent<UILabel>();
				tileBuffRes = tileBuffResItem.GetComponent<UILabel>();
				tileBuffTime = tileBuffTimeItem.GetComponent<UILabel>();

			}
			// Unrecognised buff types fall through to the speed icon.
			if (m_data.m_buffs[i].m_type == "AttackTile")
			{
				tileBuffSprite.spriteName = "melee_attack";
			}
			else if (m_data.m_buffs[i].m_type == "DefenseTile")
			{
				tileBuffSprite.spriteName = "defense";
			}
			else if (m_data.m_buffs[i].m_type == "LifeTile")
			{
				tileBuffSprite.spriteName = "life";
			}
			else
			{
				tileBuffSprite.spriteName = "speed";
			}


			tileBuffName.text = m_data.m_buffs[i].m_type;
			// The buff is a fraction truncated to a whole percent: 0.155 becomes "15%".
			tileBuffPoints.text = "" + (int)(m_data.m_buffs[i].m_buff * 100) + "%";
			tileBuffRes.text = m_data.m_buffs[i].m_source == 0 ? DI18n.T("common.tile") : DI18n.T("common.item");
			// A time left of 0 shows the no-value text, and exactly 2 is then replaced by the
			// alliance base label.
			tileBuffTime.text = m_data.m_buffs[i].m_timeLeft == 0 ? DI18n.T("common.no-value") : StringFormatter.FormatTime8(m_data.m_buffs[i].m_timeLeft,2);
			if (m_data.m_buffs[i].m_timeLeft == 2)
			{
				tileBuffTime.text = DI18n.T("dialogs.alliance.alliancebase");
			}
		}
		// The template row doubles as the first buff, so it is hidden when there are no buffs.
		PlayerBuffSprite.gameObject.SetActive(m_data.m_buffs.Count > 0);
		PlayerBuffName.gameObject.SetActive(m_data.m_buffs.Count > 0);
		PlayerBuffPoints.gameObject.SetActive(m_data.m_buffs.Count > 0);
		PlayerBuffResource.gameObject.SetActive(m_data.m_buffs.Count > 0);
		PlayerBuffTimeleft.gameObject.SetActive(m_data.m_buffs.Count > 0);
		for (int j = 0; j < playerBuffSpriteItems.Count; ++j)
		{
			// Clone j serves buff j + 1: with 3 buffs clones 0 and 1 show and the rest hide; with
			// none, Count - 1 is -1 and every clone hides.
			bool used = j < m_data.m_buffs.Count - 1;
			playerBuffSpriteItems[j].SetActive(used);
			playerBuffNameItems[j].SetActive(used);
			playerBuffPointsItems[j].SetActive(used);
			playerBuffResItems[j].SetActive(used);
			playerBuffTimeItems[j].SetActive(used);
		}
		// Shows the fold button only for the player's own alliance and reapplies the arrow for the
		// current folded state.
		InitFold();

		AvAProxy proxy = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;
		int totalScore = proxy.ScoreDelegate.TotalScoreOfThisRound;
		int currentScore = Convert.ToInt32(m_data.m_score);
		// Fill scales linearly with score: total 1000, score 250, full width 400 gives 100. A zero
		// total gives 0, and the result is capped at the full width.
		float fillWidth = totalScore != 0 ? (float)(currentScore * m_scrollFillWidth/totalScore) : 0f;
		fillWidth = Mathf.Min(fillWidth, m_scrollFillWidth);
		// Near-zero widths hide the bar instead of drawing a sliver.
		if (fillWidth > 0.001f)
		{
			ScrollFill.gameObject.SetActive(true);
			
			ScrollFill.localScale = new Vector3(fillWidth, ScrollFill.localScale.y, ScrollFill.localScale.z);
		}
		else
		{
			ScrollFill.gameObject.SetActive(false);

		}

	}

	private void InitFold()
	{
		fold_bt.gameObject.SetActive(m_data.m_isPlayerAlliance);
		Fold_ui_format(ShowType());
	}

	private void UpdateFoldButtonPos()
	{
		float roofItemHeight = CurrentHeight - INIT_ITEM_HEIGHT;
		Vector3 newFoldBtnPos = fold_bt.transform.localPosition;
		// At height 361 the button moves 161 units below its captured position.
		newFoldBtnPos.y = m_foldBtnInitPos.y - roofItemHeight;
		fold_bt.transform.localPosition = newFoldBtnPos;
	}

	/// <summary>
	/// Folded shows the arrow with its y scale negated, unfolded with the original scale; both then
	/// move the button for CurrentHeight.
	/// </summary>
	private void Fold_size_format(PopupShowType show_type)
	{
		if (show_type == PopupShowType.Fold_both)
		{
			Vector3 scale2 = fold_img.transform.localScale;
			scale2.y = - m_foldImgInitScaleY;
			fold_img.transform.localScale = scale2;
			UpdateFoldButtonPos();
		}
		else if (show_type == PopupShowType.UnFold_both)
		{
			Vector3 scale2 = fold_img.transform.localScale;
			scale2.y = m_foldImgInitScaleY;
			fold_img.transform.localScale = scale2;
			UpdateFoldButtonPos();
		}
	}

	private void Fold_ui_format(PopupShowType show_type = PopupShowType.Fold_both)
	{
		Fold_size_format(show_type);
	}

	public void Fold()
	{
		if (_moving == true)
		{
			return;
		}

		// Both branches recompute the expanded height from the current buff count, so the tween
		// range tracks the latest data.
		if (ShowType() != PopupShowType.Fold_both
			&& ShowType() != PopupShowType.UnFold_both)
		{
			return;
		}
		Hashtable param = new Hashtable();

		if (ShowType() == PopupShowType.Fold_both)
		{
			destExpandingHeight = MinimalHeightOfClippingRegion + m_data.m_buffs.Count * HeightPerTileInfo + HeightTitleOfTileInfo;
			param.Add("from", INIT_ITEM_HEIGHT);
			param.Add("to", INIT_ITEM_HEIGHT + destExpandingHeight);
			folded = false;
		}
		else
		{
			destExpandingHeight = MinimalHeightOfClippingRegion + m_data.m_buffs.Count * HeightPerTileInfo + HeightTitleOfTileInfo;
			param.Add("from", INIT_ITEM_HEIGHT + destExpandingHeight);
			param.Add("to", INIT_ITEM_HEIGHT);
			// Folding flips the arrow at once; unfolding flips it on the first onupdate, since
			// folded is already false by then.
			Fold_ui_format(PopupShowType.Fold_both);
			folded = true;
		}

		param.Add("time", 0.15f);
		// iTween calls these by method name on this GameObject: onupdate every frame with the
		// tweened height, updatecomplete once at the end.
		param.Add("onupdate", "onupdate");
		param.Add("oncomplete", "updatecomplete");
		iTween.ValueTo(base.gameObject, param);
		_moving = true;
	}
	
	/// <summary>
	/// Snaps straight to collapsed without a tween: the clip height becomes 1 and its centre 67 -
	/// 0.5 = 66.5. FoldHandler must already have a subscriber, as it is invoked directly.
	/// </summary>
	public void ResetHeight()
	{
		destExpandingHeight = MinimalHeightOfClippingRegion + m_data.m_buffs.Count * HeightPerTileInfo + HeightTitleOfTileInfo;

		folded = true;
		_moving = false;
		float currentClippingHeight = INIT_ITEM_HEIGHT;
		float roofItemHeight = currentClippingHeight - INIT_ITEM_HEIGHT; 
		float tileLowerHeight = roofItemHeight + MinimalHeightOfClippingRegion;
		LOWER_PANEL.clipRange = new Vector4(0, InitLowerAreaClippingY - tileLowerHeight * 0.5f, InitLowerAreaClippingW, tileLowerHeight);
		CurrentHeight = currentClippingHeight;
		m_data.m_itemHeight = (int)currentClippingHeight;
		Fold_ui_format(ShowType());
		this.FoldHandler.Invoke(this, new ListItem.ItemEventArgs(this.m_data, 1));
	}

	/// <summary>
	/// Re-enables Fold once a tween finishes.
	/// </summary>
	private void updatecomplete()
	{
		_moving = false;
	}

	private void onupdate(float v)
	{
		// The clip height is the height above collapsed plus 1, centred half of it below 67 so the
		// top edge stays at 67. For example, v = 361 gives height 162 and centre -14.
		float tileLowerHeight = v - INIT_ITEM_HEIGHT+ MinimalHeightOfClippingRegion;
		LOWER_PANEL.clipRange = new Vector4(0, InitLowerAreaClippingY - tileLowerHeight * 0.5f, InitLowerAreaClippingW, tileLowerHeight);
		CurrentHeight = v ;
		m_data.m_itemHeight = (int)v;
		Fold_ui_format(ShowType());
		// Sent on every frame so the list can reposition rows below this one as the height
		// changes.
		this.FoldHandler.Invoke(this, new ListItem.ItemEventArgs(this.m_data, 1));
	}

}

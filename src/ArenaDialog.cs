/*
 * Runs the arena dialog: Awake instantiates the fight list, rank, history and store page prefabs
 * and registers them with the tab panel, and the static Show decides whether the dialog may open
 * at all. Show checks post-login data, the arena end time and the player level in that order, then
 * either sends a "showConfirmation" notification with a warning or asks the "dialogs" proxy to
 * open "arenaDlg". On the first Update in play mode, the dialog looks up the store tab's label and
 * places sprMetal just to its right.
 */
using System;
using PrivetorUtilities;
using PureMVC.Interfaces;
using UnityEngine;

public class ArenaDialog : MonoBehaviour, IUIPage
{
	public const string FIGHT_LIST_ID = "fightlistid";

	public const string RANK_PAGE_ID = "rankpageid";

	public const string HISTORY_PAGE_ID = "histroypageid";

	public const string STORE_PAGE_ID = "storepageid";

	/// <summary>
	/// Show blocks players below level 10, the same value as this limit.
	/// </summary>
	public const int ArenaLevelLimit = 10;

	[HideInInspector]
	public ArenaFightListPage fightListPage;

	[HideInInspector]
	public ArenaRankPage rankPage;

	[HideInInspector]
	public ArenaHistoryPage historyPage;

	[HideInInspector]
	public ArenaStorePage storePage;

	public TabPanel tabPanel;

	public ArenaFightListPage fightListPrefab;

	public ArenaRankPage rankPrefab;

	public ArenaHistoryPage historyPrefab;

	public ArenaStorePage storePrefab;

	private object data;

	[AutoBind]
	public UISprite sprMetal;

	/// <summary>
	/// Set before the search, so the label lookup and repositioning happen on the first played
	/// Update only, even when no matching label is found.
	/// </summary>
	private bool bSprMetalAdjusted;

	public event EventHandler OpeningComplete;

	public event EventHandler ClosingComplete;

	public event EventHandler GoBack;

	public object Data
	{
		get
		{
			return this.data;
		}
		set
		{
			this.data = value;
		}
	}

	public void Open()
	{
	}

	public void Close()
	{
	}

	public void Awake()
	{
		// Pages are built only in play mode; each one is a new copy of its prefab, and its
		// GameObject is handed to the tab panel.
		if (!global::UnityEngine.Application.isPlaying)
		{
			return;
		}
		this.fightListPage = global::UnityEngine.Object.Instantiate(this.fightListPrefab) as ArenaFightListPage;
		this.rankPage = global::UnityEngine.Object.Instantiate(this.rankPrefab) as ArenaRankPage;
		this.historyPage = global::UnityEngine.Object.Instantiate(this.historyPrefab) as ArenaHistoryPage;
		this.storePage = global::UnityEngine.Object.Instantiate(this.storePrefab) as ArenaStorePage;
		// The indices 0 to 3 fix the tab order; the string ids are the same values as the
		// constants above.
		this.tabPanel.AddPageAt(0, "fightlistid", DI18n.T("dialogs.arena.tab.fightlist"), this.fightListPage.gameObject);
		this.tabPanel.AddPageAt(1, "rankpageid", DI18n.T("dialogs.arena.tab.rank"), this.rankPage.gameObject);
		this.tabPanel.AddPageAt(2, "histroypageid", DI18n.T("dialogs.arena.tab.history"), this.historyPage.gameObject);
		this.tabPanel.AddPageAt(3, "storepageid", DI18n.T("dialogs.arena.tab.store"), this.storePage.gameObject);
	}
	
	public static void Show()
	{
		if (ApplicationVO.postLoginData == null)
		{
			return;
		}
		// An end time of -1 returns with no message, 0 shows the "switched off" warning, and any
		// other value moves on to the level check.
		if (ArenaProxy.Instance.Arena_end_at == -1)
		{
			return;
		}
		if (ArenaProxy.Instance.Arena_end_at == 0)
		{
			ConfirmationVO data = new ConfirmationVO(DI18n.T("errors.arena.pvp-switch-off"), DI18n.T("common.warning"), true);
			ApplicationFacade.Instance.SendNotification("showConfirmation", data);
		}
		else if (PlayerProxy.Instance.PlayerVO.level < 10)
		{
			ConfirmationVO confirmation = new ConfirmationVO(DI18n.T("errors.arena.level-too-low"), DI18n.T("common.warning"), true);
			ApplicationFacade.Instance.SendNotification("showConfirmation", confirmation);
		}
		else
		{
			DialogsProxy dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
			dialogsProxy.OpenDialog("arenaDlg", null, false);
		}
	}

	public void Update()
	{
		if (!global::UnityEngine.Application.isPlaying)
		{
			return;
		}
		if (!this.bSprMetalAdjusted)
		{
			this.bSprMetalAdjusted = true;
			Vector3 vector = Utils.VECTOR3_ZERO;
			string storeLabel = DI18n.T("dialogs.arena.tab.store");
			// The predicate finds the child whose UILabel text equals the localized store tab
			// title. The mapper moves its local x left by half the label's scaled width:
			// relativeSize.x 4 and scale.x 20 give a shift of 40. The result comes back through
			// vector, and flag tells whether a match was found.
			bool flag = Utils.CalcOffsetInParent(this.tabPanel.transform, (Transform child) => child.GetComponent<UILabel>() != null && child.GetComponent<UILabel>().text == storeLabel, delegate(Transform obj)
			{
				Vector3 vector2 = obj.localPosition;
				if (obj.GetComponent<UILabel>() != null)
				{
					UILabel component = obj.GetComponent<UILabel>();
					vector2.x -= component.relativeSize.x * component.transform.localScale.x / 2f;
				}
				return vector2;
			}, ref vector);
			if (flag)
			{
				// The sprite sits 15 units right of the computed point.
				vector.x += 15f;
				this.sprMetal.transform.localPosition = vector;
			}
		}
	}
}

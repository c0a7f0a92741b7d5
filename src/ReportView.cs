/*
 * Builds a scrollable report panel from a message. SetData(MessageVO) stores the message, clears
 * the previous rows through Release, and picks a typed overload from message_type. That overload
 * shows the matching title and head widgets and appends rows to Table. RefreshBounds then sizes
 * the draggable panel's clip window and bounds in UIRoot units. The stored message is read again
 * by the troop recovery checks, CheckDropItem and the delete handler. The link handlers pass
 * UIButtonLink components on through LinkButtonCLicked.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text.RegularExpressions;

public class ReportView : MonoBehaviour
{
	/// <summary>
	/// Height in UI units kept for the main dialog's title bar; DragHeight subtracts it.
	/// </summary>
	private const float MAINDIALOG_TITLE_HEIGHT = 82;

	public ReportHead Head;
	public ReportBattleHead battleHead;
	public ReportTitle Title;
	public GameObject WorldBossTitle;
	public ReportTable Table;
	public FootBar FootBar;
	
	public GameObject ArmyPrefab;
	public GameObject ResourcePrefab;
	public GameObject SpyPrefab;
	public GameObject DetailsPrefab;
	public ArenaReportArmy ArenaArmyPrefab;
	public GameObject AvASummaryPrefab;
	public GameObject worldBossArmyPrefab;
	
	[HideInInspector]
	public ReportSpy reportSpy;
	[HideInInspector]
	public ReportArmy attackerArmy;
	[HideInInspector]
	public ReportArmy defenderArmy;
	[HideInInspector]
	public WorldBossReportArmy worldBossArmy;

	public event EventHandler ReportSpyrHandler;
	public event EventHandler ReportArmyHandler;
	public event EventHandler<ListItem.ItemEventArgs> DeleteButtonPressed;
	public event EventHandler<ListItem.ItemEventArgs> LinkButtonCLicked;

	private MessageVO message;
	
	public BattleReportBox BoxAnim;
	
	public int download;
		
	/// <summary>
	/// Uses the normal title's layout height when it is active, else the world boss title's height,
	/// and falls back to 166 when neither is active.
	/// </summary>
	private float TitleHeight()
	{
		if(Title.gameObject.activeSelf) {
			return Title.gameObject.GetComponent<ReportLayout>().height;
		} else if(WorldBossTitle.gameObject.activeSelf) {
			return WorldBossTitle.GetComponent<ReportLayout>().height;
		}else {
			return 166;
		}
	}
	
	/// <summary>
	/// Turns the screen height into UIRoot units, using manualWidth as the reference width, then
	/// subtracts the safe-area inset, the dialog title bar and the report title. Example:
	/// manualWidth 640 on a 1080x1920 screen with no inset gives 640/1080*1920 ≈ 1137.8, and with a
	/// 166 title that leaves 1137.8-82-166 ≈ 889.8.
	/// </summary>
	private float DragHeight()
	{
		float managerHeight = NGUITools.FindInParents<UIRoot>(gameObject).manualWidth;
		float portHeight = managerHeight / Screen.width * Screen.height - ScreenAdapter.GetAdapterSafeAreaInset();
		float height = portHeight - MAINDIALOG_TITLE_HEIGHT - TitleHeight();
		return height;
	}

	/// <summary>
	/// When hidden, the button's UIButtonLink keeps its earlier x and y, because they are written
	/// only when shown.
	/// </summary>
	public static void SetLinkButtonData(bool show, UIButton link, int x = 0, int y = 0){
		if (show) {
			link.gameObject.SetActive (true);
			link.GetComponent<UIButtonLink> ().x = x;
			link.GetComponent<UIButtonLink> ().y = y;
		} else {
			link.gameObject.SetActive (false);
		}
	}
	
	/// <summary>
	/// The clip center moves by -y so that the visible window stays put while the panel moves. With
	/// y = -TitleHeight, as Layout passes, the center is -DragHeight/2+T-T = -DragHeight/2.
	/// </summary>
	private void SetDragPanelPosition(float y)
	{
		UIDraggablePanel scroll = gameObject.GetComponentInChildren<UIDraggablePanel>();

		scroll.transform.localPosition = new Vector3(0, y, 0);
		scroll.panel.clipRange = new Vector4(320, -DragHeight()/2 - y - TitleHeight(), 640, DragHeight());
	}
	
	/// <summary>
	/// The bounds are never shorter than the visible window. Example: a 500-high table in an 889.8
	/// window gives bounds 889.8 high, centered at -444.9.
	/// </summary>
	private void UpdateBounds()
	{
		float height = Mathf.Max(Table.TotalHeight(), DragHeight());
		UIDraggablePanel scroll = gameObject.GetComponentInChildren<UIDraggablePanel>();
		scroll.bounds = new Bounds(new Vector3(320, -height/2, 0), new Vector3(640, height, 0));
	}
	
	private void Layout()
	{
		SetDragPanelPosition(-TitleHeight());
		UpdateBounds();
	}
	
	public void RefreshBounds()
	{
		Layout();

		// Plain assignment replaces any earlier callback, so each refresh leaves exactly one
		// handler on the table.
		Table.OnLayoutChanged = delegate(ReportTable table)
		{
			UIDraggablePanel scroll = gameObject.GetComponentInChildren<UIDraggablePanel>();

			float height = table.TotalHeight();
			// When the content's bottom edge sits above the window's bottom, the panel moves back
			// so the content bottom meets the window bottom, or to the top when the content is
			// shorter. Example: T=166, D=889.8, y=134 and height 1000 gives 134-1000=-866 >
			// -1055.8, so y becomes -166+110.2=-55.8.
			if(scroll.transform.localPosition.y - height > -TitleHeight() - DragHeight())
				SetDragPanelPosition(-TitleHeight() + Mathf.Max(0, -DragHeight() + height));

			UpdateBounds();
		};

		Table.Refresh();
		UpdateBounds();
	}

	/// <summary>
	/// Id and unix timestamp of the last battle report, set at the end of the battle overload and
	/// passed to MoreDetaiClickHandler.
	/// </summary>
	private int moreDetailID;
	private int moreDetailStamp;
	public Action<int,int> MoreDetaiClickHandler; 
	/// <summary>
	/// MoreDetaiClickHandler must be assigned, since it is called without a null check. The detail
	/// button stays disabled after this.
	/// </summary>
	private void MoreDetailClick()
	{
		MoreDetaiClickHandler(moreDetailID,moreDetailStamp);
		battleHead.btnDetail.isEnabled = false;
	}
	
	/// <summary>
	/// Runs before each fill so that rows from the last report do not stack up. The spy table is
	/// cleared, not released.
	/// </summary>
	private void Release()
	{		
		if(attackerArmy != null)
			attackerArmy.Release();
		if(defenderArmy != null)
			defenderArmy.Release();
		if(reportSpy != null)
		{
			reportSpy.detectedTable.Clear();
		}
		if(worldBossArmy != null)
			worldBossArmy.Release();
		Table.Clear();
	}
	
	public void SetData(MessageVO message)
	{
		// Stored before dispatch because the battle and world boss overloads read message for the
		// troop recovery state. An unknown type leaves the table empty but still refreshes the
		// bounds.
		this.message = message;
		Release();
		switch(message.message_type)
		{
		case "BattleReport":
			SetData(message.MessageDetailVo<BattleReportVO>());
			break;
		case "ReinforcementsReport":
			SetData(message.MessageDetailVo<ReinforcementsReportVO>());
			break;
		case "TransportMarchReport":
			SetData(message.MessageDetailVo<TransportReportVO>());
			break;
		case "SpyReport":
			SetData(message.MessageDetailVo<SpyReportVO>());
			break;
		case "AvaSummaryReport":
			SetData(message.MessageDetailVo<AvASummaryReportVO>());
			break;
		case "WorldBossReport":
			SetData(message.MessageDetailVo<WorldBossBattleReportVO>());
			break;
		}
		RefreshBounds();
	}
	
	/// <summary>
	/// Rows run battle head, attacker, defender, foot bar. Recovery needs a stored message,
	/// recovery state 0 and at least one recoverable unit, and also an unlocked sanctuary when that
	/// feature is on. The defender is never recoverable.
	/// </summary>
	public void SetData(BattleReportVO report)
	{
		PlaySound(report.IsWinner);
		Title.gameObject.SetActive(true);
		WorldBossTitle.gameObject.SetActive(false);
		Title.SetData(report);
		Head.gameObject.SetActive(false);
		battleHead.gameObject.SetActive(true);
		battleHead.SetData(report);
		
		Table.Add(battleHead.gameObject, false);
		
		bool recoverable = message != null && message.troop_recovery_state == 0 && report.RecoverTroopUnits().Count > 0;
		if(SanctuaryProxy.Enabled()) {
			recoverable &= SanctuaryProxy.UnLocked();
		}
	
		// attacker
		attackerArmy = Table.Create<ReportArmy>(ArmyPrefab);
		attackerArmy.SetData(report.Self, report, report.IsAttacker, report.IsWinner, true, recoverable);
	
		// defender
		defenderArmy = Table.Create<ReportArmy>(ArmyPrefab);
		defenderArmy.SetData(report.Enemy, report, !report.IsAttacker, !report.IsWinner, false, false);
		
		if(recoverable) {
			attackerArmy.SetRecover(message, report, !SanctuaryProxy.Enabled());
		}
		
		Table.Add(FootBar.gameObject, false);

		// Raised without a null check, so a subscriber must exist.
		ReportArmyHandler(this, EventArgs.Empty);
		moreDetailID = report.id;
		// The report time is kept as unix seconds for the detail request.
		moreDetailStamp = PrivetorUtilities.Utils.ToUnixTime(report.created_at);
	}

	/// <summary>
	/// Rows run head, spy detail, foot bar; ReportSpyrHandler is raised unguarded afterwards.
	/// </summary>
	public void SetData(SpyReportVO report)
	{
		PlaySound(report.IsWinner);
		Title.gameObject.SetActive(true);
		WorldBossTitle.gameObject.SetActive(false);
		Title.SetData(report);
		Head.gameObject.SetActive(true);
		battleHead.gameObject.SetActive(false);
		Head.SetData(report);
		Table.Add(Head.gameObject, false);
		
		reportSpy = Table.Create<ReportSpy>(SpyPrefab);
		reportSpy.SetData(report);

		Table.Add(FootBar.gameObject, false);

		ReportSpyrHandler(this, EventArgs.Empty);
	}
	
	/// <summary>
	/// Reinforcement and transport reports always play the victory music.
	/// </summary>
	public void SetData(ReinforcementsReportVO report)
	{
		PlaySound(true);
		Title.gameObject.SetActive(true);
		WorldBossTitle.gameObject.SetActive(false);
		Title.SetData(report);
		Head.gameObject.SetActive(true);
		battleHead.gameObject.SetActive(false);
		Head.SetData(report);
		Table.Add(Head.gameObject, false);

		ReportDetails details = Table.Create<ReportDetails>(DetailsPrefab);
		details.SetData(report);
		
		Table.Add(FootBar.gameObject, false);
	}
	
	public void SetData(TransportReportVO report)
	{
		PlaySound(true);
		Title.gameObject.SetActive(true);
		WorldBossTitle.gameObject.SetActive(false);
		Title.SetData(report);
		Head.gameObject.SetActive(true);
		battleHead.gameObject.SetActive(false);
		Head.SetData(report);
		Table.Add(Head.gameObject, false);
	
		ReportDetails details = Table.Create<ReportDetails>(DetailsPrefab);
		details.SetData(report);
	
		Table.Add(FootBar.gameObject, false);
	}

	public void SetData(AvASummaryReportVO report)
	{
		PlaySound(report.IsWinner);
		Title.gameObject.SetActive(true);
		WorldBossTitle.gameObject.SetActive(false);
		Title.SetData(report);
		Head.gameObject.SetActive(true);
		battleHead.gameObject.SetActive(false);
		Head.SetData(report);
		Table.Add(Head.gameObject, false);
		
		AvAReportSummary summary = Table.Create<AvAReportSummary>(AvASummaryPrefab);
		summary.SetData(report);
		
		Table.Add(FootBar.gameObject, false);
	}

	/// <summary>
	/// Hides the normal title and both heads, so TitleHeight uses the world boss title and no head
	/// row is added. The recovery rule matches the battle overload.
	/// </summary>
	public void SetData(WorldBossBattleReportVO report)
	{
		PlaySound(report.IsWinner);
		Title.gameObject.SetActive(false);
		WorldBossTitle.gameObject.SetActive(true);
		Head.gameObject.SetActive(false);
		battleHead.gameObject.SetActive(false);
		WorldBossTitle.GetComponent<ReportWorldBossTitle>().SetData(report);
		
		this.worldBossArmy = Table.Create<WorldBossReportArmy>(worldBossArmyPrefab);
		
		bool recoverable = message != null && message.troop_recovery_state == 0 && report.RecoverTroopUnits().Count > 0;
		if(SanctuaryProxy.Enabled()) {
			recoverable &= SanctuaryProxy.UnLocked();
		}
		worldBossArmy.SetData(report, true, recoverable);
		
		if(recoverable) {
			worldBossArmy.SetRecover(message, report, !SanctuaryProxy.Enabled());
		}
		
		Table.Add(FootBar.gameObject, false);
			
		ReportArmyHandler(this, EventArgs.Empty);
	}
	
	/// <summary>
	/// The table must hold a MessageVO under "currentMessageVo"; anything else becomes null and
	/// fails on message_type.
	/// </summary>
	public void SetData(Hashtable messageHash)
	{
		MessageVO message = messageHash["currentMessageVo"] as MessageVO;
		SetData(message);
	}
	
	/// <summary>
	/// The stored message does not change, so the recovery checks use whichever message was stored
	/// last.
	/// </summary>
	public void SetBattleReport(BattleReportVO battle)
	{
		Release();
		SetData(battle);
		RefreshBounds();
	}
	
	/// <summary>
	/// A null report gives an empty table. Arena reports add no foot bar and raise no handler.
	/// </summary>
	public void SetArenaReport(ArenaProxy.ArenaReportVO arenaReportVO)
	{
		Release();
		if(arenaReportVO != null) {
			Title.gameObject.SetActive(true);
			Title.SetData(arenaReportVO);
			Head.gameObject.SetActive(false);
			battleHead.gameObject.SetActive(false);
			WorldBossTitle.gameObject.SetActive(false);
			// attacker;
			ArenaReportArmy attacker = Table.Create<ArenaReportArmy>(ArenaArmyPrefab.gameObject);
			attacker.SetData(arenaReportVO,true);
			// defender
			ArenaReportArmy defender = Table.Create<ArenaReportArmy>(ArenaArmyPrefab.gameObject);
			defender.SetData(arenaReportVO,false);
		}
		RefreshBounds();
	}
	
	private void PlaySound(bool win)
	{
		SoundProxy sound = ApplicationFacade.Instance.RetrieveProxy("sound") as SoundProxy;
		// Resolves to "BGM/victory" or "BGM/defeat" on the BGM channel.
		string bgm = "BGM/" +(win ? "victory" : "defeat");
		sound.PlaySound(bgm, SoundChannel.BGM);	
	}
	
	/// <summary>
	/// Works only for unread battle reports with dropped items, unless forceCheck is set. The
	/// upgrade-info request runs without waiting and only refreshes the static drop counts.
	/// </summary>
	public void CheckDropItem(bool forceCheck = false)
	{
		if(!forceCheck && message.IsRead()) 
		{
			return;
		}
		BattleReportVO reportVo = null;
		if(message.message_type == "BattleReport")
		{
			reportVo = message.MessageDetailVo<BattleReportVO>();
		}
		if(reportVo == null || reportVo.dropped_items == null || reportVo.dropped_items.Count <= 0)
		{
			return;
		}

		if(reportVo.dropped_items != null && reportVo.dropped_items.Count > 0)
		{
			int cityId = CityProxy.instance.City.id;
			DServerConnection.instance.Get<TroopUpgradeProxy.TroopUpgradeInfoResponse>("cities/" + cityId + "/units/upgrade_info",
			                                                    (vo) =>{
																	TroopUpgradeVO.item_drop_counts = vo.item_drop_counts;
																  });
		}
		
		string item = null;
		DropItemAndArmor.ItemArmors dropItemVO = new DropItemAndArmor.ItemArmors();
		foreach(var one in reportVo.dropped_items)
		{
			// item keeps the first key matching "chest" ignoring case; until one is found, each
			// entry overwrites it.
			if(item == null || !PrivetorUtilities.Validations.ValidStringByRegexp(item , "chest" , RegexOptions.IgnoreCase))
				item = one.Key;
			// Every dropped key must resolve to a shop item, because its fields are read without a
			// check.
			ShopItemVO shopVo = ItemProxy.getInstance().GetShopItemByName(one.Key , string.Empty ,false);

			DropItemAndArmor.Item vo = new DropItemAndArmor.Item();
			vo.title = shopVo.title;
			vo.count = one.Value;
			vo.desc = shopVo.desc;
			vo.icon = shopVo.icon;

			dropItemVO.items.Add(vo);
		}
		// The chest test uses the first chest key found, or else the key of the last entry enumerated.
		bool validChest = PrivetorUtilities.Validations.ValidStringByRegexp(item , "chest" , RegexOptions.IgnoreCase);
		
		// A win with no chest key shows the plain item box. Otherwise a chest is opened only while
		// the campaign chest count is positive; a loss with a zero count shows nothing.
		if(!validChest && reportVo.IsWinner) 
		{
			BoxAnim.OpenItemBox(dropItemVO);
			return;
		}
		
		if(CampaignProxy.Instance.CampaignArmorChestCount > 0)
		{
			PlayerProxy.Instance.UseDropChest(item, (ItemResponse response) => {
				// Equipment takes priority over items, and the city reloads only after equipment
				// drops. A response with neither shows no box.
				if(response.result.item_response.chest_equipments != null && response.result.item_response.chest_equipments.Count > 0)
				{
					dropItemVO = new DropItemAndArmor.ItemArmors();
					dropItemVO.armors.AddRange(response.result.item_response.chest_equipments);
					CityProxy.GetInstance().load(CityProxy.GetInstance().City.id);
					BoxAnim.OpenArmorBox(dropItemVO);
				}
				else
				{
					if (response.result.item_response.chest_items != null)
					{
						dropItemVO = new DropItemAndArmor.ItemArmors();
						foreach(var one in response.result.item_response.chest_items)
						{
							ShopItemVO shopVo = ItemProxy.getInstance().GetShopItemByName(one.Key , string.Empty ,false);
							
							DropItemAndArmor.Item vo = new DropItemAndArmor.Item();
							vo.title = shopVo.title;
							vo.count = one.Value;
							vo.desc = shopVo.desc;
							vo.icon = shopVo.icon;
							
							dropItemVO.items.Add(vo);
						}
						
						BoxAnim.OpenItemBox(dropItemVO);
					}
				}
			});
		}
	}
	
	/// <summary>
	/// The message travels under "messageVo"; nothing is raised until a message has been stored.
	/// </summary>
	public void OnDeleteButtonPressed()
	{
		if(DeleteButtonPressed != null && message != null)
		{
			Hashtable param = new Hashtable();
			param["messageVo"] = message;
			DeleteButtonPressed (this, new ListItem.ItemEventArgs (param, 1));
		}
	}
	
	/// <summary>
	/// The title and time links come from Head's buttons, and the info links from Title's myInfo
	/// and enemyInfo. Each one fires only when there is a subscriber and the link exists.
	/// </summary>
	public void OnLinkTitleButtonClicked()
	{
		if(this.LinkButtonCLicked != null) {
			UIButtonLink link = this.Head.btnLinkTitle.GetComponent<UIButtonLink> ();
			if(link != null) {
				this.LinkButtonCLicked(this, new ListItem.ItemEventArgs(link, 1));
			}
		}
	}
	
	public void OnLinkTimeButtonClicked()
	{
		if(this.LinkButtonCLicked != null) {
			UIButtonLink link = this.Head.btnLink.GetComponent<UIButtonLink> ();
			if(link != null) {
				this.LinkButtonCLicked(this, new ListItem.ItemEventArgs(link, 1));
			}
		}
	}
	
	public void OnLinkMyInfoLinkButtonClicked()
	{
		if(this.LinkButtonCLicked != null) {
			UIButtonLink link = this.Title.myInfo.link;
			if(link != null) {
				this.LinkButtonCLicked(this, new ListItem.ItemEventArgs(link, 1));
			}
		}
	}
	
	public void OnLinkEnemyInfoLinkButtonClicked()
	{
		if(this.LinkButtonCLicked != null) {
			UIButtonLink link = this.Title.enemyInfo.link;
			if(link != null) {
				this.LinkButtonCLicked(this, new ListItem.ItemEventArgs(link, 1));
			}
		}
	}
}

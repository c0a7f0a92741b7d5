/*
 * Shows one alliance-versus-alliance mail report inside a scrolling table. SetData(AvAMailVO)
 * clears the previous content and picks a typed SetData overload by the mail's report_type string.
 * Each overload fills the title, a header, the report body and the foot bar, in that order.
 * RefreshBounds then sizes the draggable panel to the table and attaches a layout callback that
 * keeps the scroll position valid. CheckDropItem and the delete and link handlers reuse the stored
 * mail and report.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;
using PrivetorUtilities;

public class AvAReportView : MonoBehaviour {

	/// <summary>
	/// Height, in virtual pixels, of the dialog area above this view; DragHeight subtracts it from
	/// the visible height.
	/// </summary>
	const float MAINDIALOG_TITLE_HEIGHT = 82;
	public ReportHead Head;
	public ReportBattleHead battleHead;
	public ReportTitle Title;
	public ReportTable Table;
	public FootBar FootBar;
	public GameObject ArmyPrefab;
	public GameObject SpyPrefab;
	public GameObject DetailsPrefab;
	[HideInInspector] 
	public AvAReportSpy reportSpy;
	[HideInInspector]
	public AvAReportArmy attackerArmy;
	[HideInInspector]
	public AvAReportArmy defenderArmy;
	private AvAMailVO mailVO;
    private BaseReportVO reportVO;
    public BattleReportBox BoxAnim;

	     
	public event EventHandler ReportSpyrHandler;
	public event EventHandler ReportArmyHandler;
   
    public event EventHandler< ListItem.ItemEventArgs> DeleteButtonPressed;
    public event EventHandler<ListItem.ItemEventArgs> LinkButtonCLicked;

	private float TitleHeight() {
		return Title.gameObject.GetComponent<ReportLayout>().height;
	}

	/// <summary>
	/// Visible scroll height is the screen height scaled to the root's manual width, minus the
	/// dialog title and this report's title. Example: a manual width of 640 on a 1080x1920 screen
	/// gives 1137.8, and a 100-high title leaves 955.8.
	/// </summary>
	private float DragHeight() {
		UIRoot root = NGUITools.FindInParents<UIRoot>(this.gameObject);
		float width = root.manualWidth;
		float height = width / Screen.width * Screen.height;
		return height - MAINDIALOG_TITLE_HEIGHT - TitleHeight();
	}

    public static void SetLinkButtonData(bool show, UIButton link, int x = 0, int y = 0)
    {
        if (show)
        {
            link.gameObject.SetActive(true);
            link.GetComponent<UIButtonLink>().x = x;
            link.GetComponent<UIButtonLink>().y = y;
        }
        else
        {
            link.gameObject.SetActive(false);
        }
    }


	/// <summary>
	/// Moves the panel to y and shifts the clip centre by -y, so the visible window stays fixed in
	/// the parent while the content moves. The window is 640 wide and DragHeight tall, and it
	/// starts just under the title.
	/// </summary>
	private void SetDragPanelPosition(float y) {
		UIDraggablePanel panel = this.gameObject.GetComponentInChildren<UIDraggablePanel>();
		panel.transform.localPosition = new Vector3(0, y, 0);
		panel.panel.clipRange = new Vector4(320, -DragHeight()/2 - y - TitleHeight(), 640, DragHeight());
	}
	
	private void UpdateBounds() {
		// Bounds are never shorter than the visible window, so a short report does not scroll;
		// they span from 0 down to -height in panel space.
		float height = Mathf.Max(Table.TotalHeight(), DragHeight());
		UIDraggablePanel panel = this.gameObject.GetComponentInChildren<UIDraggablePanel>();
		panel.bounds = new Bounds(new Vector3(320, -height/2, 0), new Vector3(640, height, 0));
	}
	
	private void Layout() {
		SetDragPanelPosition(-TitleHeight());
		UpdateBounds();
	}
	
	
	public void RefreshBounds() {
		Layout();
		
		// When rows change height, the panel is pulled back if the content's bottom would sit
		// above the window's bottom. Example: title 100, window 900, content 1200 scrolled to y
		// 500 gives -700 > -1000, so the panel moves to -100 + 300 = 200.
		Table.OnLayoutChanged = delegate(ReportTable table){
			UIDraggablePanel panel = this.gameObject.GetComponentInChildren<UIDraggablePanel>();
			float h = table.TotalHeight();
			if (panel.transform.localPosition.y - h > -TitleHeight() - DragHeight()) {
				SetDragPanelPosition(-TitleHeight() + Mathf.Max(0, -DragHeight() + h));
			}
			
			UpdateBounds();
		};
		Table.Refresh();
		
		UpdateBounds();
	}
	
	/// <summary>
	/// Army and spy sections clear their own children before the shared table is emptied; each
	/// SetData overload adds the header and foot bar again.
	/// </summary>
	public void Release() {
		if (attackerArmy != null) {
			attackerArmy.Release();
		}
		
		if (defenderArmy != null) {
			defenderArmy.Release();
		}

		if (reportSpy != null) {
			reportSpy.detectedTable.Clear();
		}
		
		Table.Clear();
	}
	
	public void SetData(AvAMailVO mail){
		mailVO = mail;
		Release();
		
		// Any other report_type adds nothing, but RefreshBounds still runs on the emptied table.
		switch (mail.report_type) {
		case "Ava::Report::Attack":
			BattleReportVO battleReport = mail.GetDetailVO<BattleReportVO>();
			int playerId = AvAProxy.Instance.BattleDelegate.PlayerPlayer.id;
			
			bool isAttacker = playerId == battleReport.attacker.player_id;
			// The player wins when the winner string names the side whose player_id matches.
			// Example: winner "defender" with the player as defender gives true, and any other
			// winner value gives false.
			bool isWinner = (battleReport.winner == "attacker" && battleReport.attacker.player_id == playerId)
						  || (battleReport.winner == "defender" && battleReport.defender.player_id == playerId);
			
			SetData(battleReport, isWinner, isAttacker);
			break;
			
		case "Ava::Report::Reinforce":
        	SetData(mail.GetDetailVO<ReinforcementsReportVO>());
			break;
			
		case "Ava::Report::Spy":
			SetData(mail.GetDetailVO<SpyReportVO>());
			break;
		}
		
		RefreshBounds();
	}
	
	public void SetData(BattleReportVO report,bool isWinner,bool isAttacker) {
		reportVO = report;
		PlaySound(isWinner);
		Title.SetData_AvA(report, isWinner, isAttacker);

		Head.gameObject.SetActive(false);
		battleHead.gameObject.SetActive(true);
	    battleHead.SetData_AvA(report);
		Table.Add(battleHead.gameObject, false);
		bool isRiotFlag=false;
		
		// attackerArmy holds the player's own side and defenderArmy the opposing side, whatever
		// role the player had. The table order is battle header, own army, enemy army, foot bar.
		BaseReportVO.BattleArmy thisSide = isAttacker ? report.attacker : report.defender;
		BaseReportVO.BattleArmy enemySide = isAttacker ? report.defender : report.attacker;
		attackerArmy = Table.Create<AvAReportArmy>(ArmyPrefab);
		attackerArmy.SetData(thisSide, report, isAttacker, isWinner, true, isRiotFlag);

		defenderArmy = Table.Create<AvAReportArmy>(ArmyPrefab);
		defenderArmy.SetData(enemySide, report, !isAttacker, !isWinner, false, false);

	    Table.Add(FootBar.gameObject, false);
	    ReportArmyHandler(this, EventArgs.Empty);
    }
	
	public void SetData(SpyReportVO report) {
		reportVO = report;
		
		int playerId = AvAProxy.Instance.BattleDelegate.PlayerPlayer.id;
		// Same winner rule as the battle report; here it only chooses victory or defeat music.
		bool isworker = (report.winner == "attacker" && report.attacker.player_id == playerId)
						  || (report.winner == "defender" && report.defender.player_id == playerId);
		
		PlaySound(isworker);
	    Title.SetData_AvA(report);

        Head.gameObject.SetActive(true);
        battleHead.gameObject.SetActive(false);
        
        Head.SetData_AvA(report);
		Table.Add(Head.gameObject, false);

		reportSpy = Table.Create<AvAReportSpy>(SpyPrefab);
		reportSpy.SetData(report);
		
	    Table.Add(FootBar.gameObject, false);
	    ReportSpyrHandler(this, EventArgs.Empty);
    }
	
	public void SetData(ReinforcementsReportVO report) {
		reportVO = report;

		// Reinforcement reports always play the victory music and, unlike the other two types,
		// raise no event.
		PlaySound(true);		
		Title.SetData(report);

        Head.gameObject.SetActive(true);
        battleHead.gameObject.SetActive(false);

        Head.SetData_AvA(report);
		Table.Add(Head.gameObject, false);
		
		ReportDetails details = Table.Create<ReportDetails>(DetailsPrefab);
		details.SetData(report);

		Table.Add(FootBar.gameObject, false);
	}

	/// <summary>
	/// Expects the mail under the key currentMailVo; a value of any other type becomes null through
	/// the as cast.
	/// </summary>
	public void SetData(Hashtable data) {
		AvAMailVO currentMail = data["currentMailVo"] as AvAMailVO;
        SetData(currentMail);
    }
	   

	
	private void PlaySound(bool win) {
		SoundProxy proxy = ApplicationFacade.Instance.RetrieveProxy("sound") as SoundProxy;
		string path = "BGM/" + (win ? "victory":"defeat");
		proxy.PlaySound(path, SoundChannel.BGM, 0);
	}
	
	/// <summary>
	/// Runs only for unread mails unless forceCheck is set, and only for attack reports that carry
	/// dropped items.
	/// </summary>
	public void CheckDropItem(bool forceCheck= false)
	{
		if(!forceCheck)
		{
			if(mailVO.IsRead())
				return;
		}
		BattleReportVO battleReportVO = null;
		if(mailVO.report_type == "Ava::Report::Attack")
		{
			battleReportVO = this.reportVO as BattleReportVO;
		}
		if(battleReportVO == null)
		{
			return;
		}
	
		if(battleReportVO.dropped_items == null)
		{
			return;
		}
		if(battleReportVO.dropped_items.Count == 0)
		{
			return;
		}
		
		if(battleReportVO.dropped_items != null && battleReportVO.dropped_items.Count > 0)
		{			
			int cityId = CityProxy.instance.City.id;
            // Refreshes the shared item drop counts in the background; the rest of this method
            // does not wait for the reply.
            DServerConnection.instance.Get<TroopUpgradeProxy.TroopUpgradeInfoResponse>(
				"cities/" + cityId + "/units/upgrade_info" ,
                delegate(TroopUpgradeProxy.TroopUpgradeInfoResponse vo)
                {
					TroopUpgradeVO.item_drop_counts = vo.item_drop_counts;
                },
                null
            );
		}
		
		// After the loop, itemName holds the key of the last dropped item enumerated, which both
		// the chest test and UseDropChest use.
		string itemName=null;
		DropItemAndArmor.ItemArmors itemOrArmor = new DropItemAndArmor.ItemArmors();
		foreach (KeyValuePair<string, int> dropItem in battleReportVO.dropped_items)
		{
			itemName=dropItem.Key;
			ShopItemVO tempShopItenPack=ItemProxy.getInstance().GetShopItemByName(dropItem.Key);
			DropItemAndArmor.Item tempItem = new DropItemAndArmor.Item();
			tempItem.title=tempShopItenPack.title;
			tempItem.count=dropItem.Value;
			tempItem.desc=tempShopItenPack.desc;
			tempItem.icon=tempShopItenPack.icon;
			itemOrArmor.items.Add(tempItem);
		}
		//창고아이템인지 체크
		bool isStorageItem = Validations.ValidStringByRegexp(itemName, "chest", RegexOptions.IgnoreCase);

		// A non-chest drop from a won battle is shown directly as an item box. Otherwise a chest
		// is opened, but only if the campaign chest count is above zero.
		if (isStorageItem == false && battleReportVO.IsWinner)
		{
            BoxAnim.OpenItemBox(itemOrArmor);
			return;
		}

            if(CampaignProxy.Instance.CampaignArmorChestCount <= 0)
                return;
            PlayerProxy.Instance.UseDropChest(itemName,
			delegate(ItemResponse response) {
				// Equipment in the reply takes precedence: the city is reloaded and the armor box
				// plays. Only when there is no equipment are chest_items shown as an item box.
				if(response.result.item_response.chest_equipments != null && response.result.item_response.chest_equipments.Count > 0)
				{

					itemOrArmor = new DropItemAndArmor.ItemArmors();
					itemOrArmor.armors.AddRange(response.result.item_response.chest_equipments);
					CityProxy.GetInstance().load(CityProxy.GetInstance().City.id);
					BoxAnim.OpenArmorBox(itemOrArmor);
				}
				else if(response.result.item_response.chest_items != null)
				{
					itemOrArmor = new DropItemAndArmor.ItemArmors();
					foreach(KeyValuePair<string, int> intem in response.result.item_response.chest_items)
					{
						ShopItemVO tempShopItenPack=ItemProxy.getInstance().GetShopItemByName(intem.Key);
						DropItemAndArmor.Item tempItem = new DropItemAndArmor.Item();
						tempItem.title=tempShopItenPack.title;
						tempItem.count=intem.Value;
						tempItem.desc=tempShopItenPack.desc;
						tempItem.icon=tempShopItenPack.icon;
						itemOrArmor.items.Add(tempItem);
					}
					BoxAnim.OpenItemBox( itemOrArmor);
				}
			});
		
	}

	public void OnDeleteButtonPressed()
	{
		// Nothing happens without a subscriber or a loaded mail; the mail is passed under the key
		// mailVo.
		if (this.DeleteButtonPressed == null) 
			return;
		
		if (this.mailVO != null) {
			Hashtable data = new Hashtable ();
			data ["mailVo"] = mailVO;
			this.DeleteButtonPressed(this, new ListItem.ItemEventArgs( data,  ListItem.ItemEventArgsType.CLICK_DELETEBUTTON  ));
		}
	}

	public void OnLinkTitleButtonClicked()
	{
		// The four link handlers differ only in which UIButtonLink they forward, and all of them
		// use the CLICK_DRAGONLINKBUTTON type.
		if(this.LinkButtonCLicked == null)
			return;
		
		UIButtonLink data = this.Head.btnLinkTitle.GetComponent<UIButtonLink>();
		if(data != null)
		{
			this.LinkButtonCLicked(this, new ListItem.ItemEventArgs(data, ListItem.ItemEventArgsType.CLICK_DRAGONLINKBUTTON));
		}		
	}

	public void OnLinkTimeButtonClicked()
	{
		if(this.LinkButtonCLicked == null)
			return;
		
		UIButtonLink data = this.Head.btnLink.GetComponent<UIButtonLink>();
		if(data != null)
		{
			this.LinkButtonCLicked(this, new ListItem.ItemEventArgs(data, ListItem.ItemEventArgsType.CLICK_DRAGONLINKBUTTON));
		}		
	}

	
	public void OnLinkMyInfoLinkButtonClicked()
	{
		if(this.LinkButtonCLicked == null)
			return;
		UIButtonLink data = this.Title.myInfo.link;
		if(data != null)
		{
			this.LinkButtonCLicked(this, new ListItem.ItemEventArgs(data, ListItem.ItemEventArgsType.CLICK_DRAGONLINKBUTTON));
		}
	}
	
	public void OnLinkEnemyInfoLinkButtonClicked()
	{
		if(this.LinkButtonCLicked == null)
			return;
		UIButtonLink data = this.Title.enemyInfo.link;
		if(data != null)
		{
			this.LinkButtonCLicked(this, new ListItem.ItemEventArgs(data, ListItem.ItemEventArgsType.CLICK_DRAGONLINKBUTTON));
		}
	}
}

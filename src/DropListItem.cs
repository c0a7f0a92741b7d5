/*
 * Fills a map-tile info row with the items that the tile's terrain type and level can drop, and
 * shows the tile's cooldown timer. updateShowListitem reads the drop table from ApplicationProxy,
 * adds one DropItempanel per distinct icon to the grid and sizes the background to the number of
 * rows. GetCurrentColdTime uses the expiry cached in MapProxy.mapCD while it is still ahead of
 * server time, and otherwise asks the server. Both paths end in SetTimeCDPosition, which writes
 * the expiry back to that cache.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using PrivetorUtilities;

public class DropListItem : MonoBehaviour {
	public bool itemNoHave = true;

	public UIGrid grid;
	public DropItempanel dropitem;
	public UISprite bg;
	public UISprite addTitleSpr;
	public UILabel addTitleLbl;
	public UILabel DesLbl;
	public bool IsHaveItem;
	
	public UISprite	timeSpr;
	public TimeColdCD coldTime = null;
	public UILabel timeLble;

	public GameObject timer;

	public string maptype = string.Empty;

	/// <summary>
	/// The drop list is looked up as fielditem[type][level]["items"], and TryGetValue sets its out
	/// argument to null on a miss, so each step is null-checked. A missing type or "items" key
	/// leaves dropitems null and nothing is laid out. A null fielditem or a missing level key
	/// leaves the empty list, which clears itemNoHave.
	/// </summary>
	public void updateShowListitem (MapTerrainVO vo, Bounds mapBounds) {
		if (vo == null) {
			return;
		}
		ApplicationProxy appProxy = PureMVC.Patterns.Facade.Instance.RetrieveProxy("ApplicationProxy") as
			ApplicationProxy;
		Dictionary<string,Dictionary< string, List<string> >> level = new Dictionary<string, Dictionary< string, List<string> >>();
		if (appProxy.fielditem != null)
			appProxy.fielditem.TryGetValue (vo.type,out level);
		
		Dictionary< string, List<string> > level2 = new Dictionary<string, List<string>>();
		if (level != null)
			level.TryGetValue (vo.level.ToString (),out level2);
		
		List<string > dropitems = new List<string>();
		if(level2 != null)
			level2.TryGetValue("items",out dropitems);
		
		DesLbl.text = DI18n.T ("recommended-troops");
		addTitleLbl.transform.gameObject.SetActive (false);

		// A field boss on this tile hides the drop list entirely.
		if (FieldBossProxy.Instance.JudgeFieldBossForCurrentMap(vo.x, vo.y))
			dropitems = null;
		
		if (dropitems != null) {
			if (dropitems.Count == 0) {
				itemNoHave = false;
				return;
			}

			int itemCount1 = dropitems.Count;
			maptype = vo.type;
			ItemManifestVO itemmanifest;
			List<string> list = new List<string>();
			for (int i = 0; i < dropitems.Count; i++) {
				itemmanifest = ItemsManifestProxy.itemsManifestVO.GetItemManifestByName (dropitems [i]);
				// Icons are deduplicated, so itemCount1 ends as the number of distinct icons, and
				// that count sets the rows below.
				if(!list.Contains(itemmanifest.icon)){
					DropItempanel dropItem = (DropItempanel)Instantiate (dropitem);
					dropItem.itemspr.spriteName = itemmanifest.icon;
					dropItem.transform.parent=grid.transform;
					dropItem.transform.localPosition = new Vector3 (0, 0, 0);
					dropItem.transform.localScale = new Vector3 (1, 1, 1);
					
					list.Add(itemmanifest.icon);
					
					ItemPopuPanel.ItemVO item = new ItemPopuPanel.ItemVO ();
					item.count = PlayerProxy.Instance.PlayerVO.GetItemQuantity (itemmanifest.name);
					item.icon = itemmanifest.icon;
					item.name = itemmanifest.title;
					item.id = itemmanifest.name;
					dropItem.SetClickParam (mapBounds,item,dropItem.transform,itemmanifest.type=="Items::Types::Chest");
				}else{
					itemCount1 --;
				}
			}

			IsHaveItem=true;

			grid.Reposition ();
			// Rows hold four icons, rounded up: 5 distinct icons give 5/4+1 = 2 rows.
			int line1 = itemCount1 % 4 != 0 ? itemCount1 / 4 + 1 : itemCount1 / 4;

			if (dropitems.Count > 0) {
				addTitleLbl.transform.gameObject.SetActive (true);
				addTitleLbl.text = DI18n.T ("recommended-troops");
				DesLbl.text = DI18n.T ("map."+vo.type.ToLower()+".item_drop");
			}
			
			bg.transform.gameObject.SetActive(true);
			// The background height grows by 120 per row, so 2 rows give 240.
			bg.transform.localScale = new Vector3(496, 120 * line1, 1);
			
			if(line1==1){
				addTitleSpr.transform.localPosition = new Vector3(0.5f,-1.7f,1);
			}else if(line1==2){
				addTitleSpr.transform.localPosition = new Vector3(0.5f,-1.3f,1);
			}else{
				addTitleSpr.transform.localPosition = new Vector3(0.5f,-1.1f,1);
			}
			
			// The title label sits below the rows: 2 rows put it at y = -240-150 = -390.
			addTitleLbl.transform.localPosition = new Vector3(233,-120*line1-150,1);
		}
	}

	/// <summary>
	/// The timer is skipped while a field boss runs on this tile. Otherwise a cached expiry still
	/// ahead of server time is shown at once, and an expired or missing entry triggers a server
	/// request.
	/// </summary>
	public void GetCurrentColdTime(MapTerrainVO vo)
	{
		//fieldboss start do not show cd
		if(FieldBossProxy.Instance.WhetherFieldBossRunning() && FieldBossProxy.Instance.JudgeFieldBossForCurrentMap(vo.x, vo.y))
		{
			return;
		}
		
		// The key joins x and y with a separator, so (1,23) and (12,3) give distinct cached entries.
		string mapCD = vo.x.ToString() + "_" + vo.y.ToString();
		if (MapProxy.Instance.mapCD.ContainsKey(mapCD))
		{
			if (MapProxy.Instance.mapCD[mapCD] - ApplicationVO.CurrentServerTime > 0)
				SetTimeCDPosition(MapProxy.Instance.mapCD[mapCD], mapCD);
			else
			{
				GetWildCDByURL(vo);//request cd and show remained time
			}
		}
		else
		{
			GetWildCDByURL(vo);//request cd and show remained time
		}
	}

	void GetWildCDByURL(MapTerrainVO vo)
	{
		string url = "wildness_drops/cd.json";//uri/wildness_drops/cd.json?x=10&y=10
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("x", vo.x.ToString());
		dic.Add("y", vo.y.ToString());
		
		string positionMap = vo.x.ToString() + "_" + vo.y.ToString();

		// The response arrives later, and the captured positionMap keeps the cache key tied to the
		// requested tile.
		DServerConnection.instance.Get<TimeColdCD>(url, dic, (response) =>
		                                                   {
			coldTime = response;
			if (coldTime != null)
				SetTimeCDPosition(coldTime.expired, positionMap);
		}, null,true,true,false);
	}

	
	void SetTimeCDPosition(long expired, string mapCD)
	{
		// Caching the expiry lets later calls for this tile skip the request while the cooldown
		// runs.
		MapProxy.Instance.UpdateInfoToListFromQueue(mapCD, expired);
		if (timer != null) {
			timer.SetActive (true);
			timer.transform.localPosition = new Vector3 (200, -105, 1);
			if (timeLble != null) {
				// The remaining time is the expiry minus the current server time.
				timeLble.text = DI18n.T ("dialogs.cold_down_time") + " " + StringFormatter.FormatTime (Convert.ToInt32 (expired) - ApplicationVO.CurrentServerTime);
			}
			
			// A non-positive expiry hides the timer that was just shown.
			if (expired <= 0) {
				timer.SetActive (false);
			}

		}
	}

	public class TimeColdCD
	{
		/// <summary>
		/// The server time at which the cooldown ends, compared against
		/// ApplicationVO.CurrentServerTime.
		/// </summary>
		public int expired;//cd
	}
}

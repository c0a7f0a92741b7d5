/*
 * Feeds a TableView with the troops that can be revived. Awake installs the row-count and cell
 * callbacks. RefreshReviveTroopList takes the list from SanctuaryProxy, orders it by the capital's
 * troop manifest order and shows NoTroopsTip when the list is empty. The table is not reloaded
 * here; SanctuaryTroops.Open reloads it after refreshing.
 */
using UnityEngine;
using System.Collections.Generic;

public class SanctuaryTroopsList : MonoBehaviour
{
	public TableView tableView;	
	
	public SanctuaryTroopsListItem ListItemTemplate;

	public GameObject NoTroopsTip;
	
	private List<comm.TroopQty>	troopsListData = new List<comm.TroopQty>();
	
	void Awake()
	{
		tableView.itemForRowAtIndexPath = CellOfList;
		tableView.numOfRows				= GetTotalNum;
	}

	public void RefreshReviveTroopList()
	{
		troopsListData = SortSanctuaryTroopList (SanctuaryProxy.Instance.TestCurTroopsList);
		
		NoTroopsTip.SetActive (troopsListData.Count == 0);
	}
	
	private ListItem CellOfList(TableView tableView, int index)
	{
		// A recycled row is reused when one is available, and a new one is created from the
		// template otherwise.
		SanctuaryTroopsListItem listItem = tableView.DequeueReusableItem(SanctuaryTroopsListItem.TypeName) as SanctuaryTroopsListItem;
		if (listItem == null)
		{
			listItem = tableView.CreatNewItem(ListItemTemplate) as SanctuaryTroopsListItem;
		}
		
		// For an index outside the data, the row is returned without rebinding, so it keeps
		// whatever it showed before.
		if (index >= 0 && index < troopsListData.Count)
		{
			listItem.TroopData = troopsListData[index];
		}
		return listItem;
	}

	
	private int GetTotalNum(TableView tableView)
	{
		return troopsListData.Count;	
	}
	#region data sort
	/// <summary>
	/// List.Sort reorders the given list in place, and the same list object is returned.
	/// </summary>
	private List<comm.TroopQty> SortSanctuaryTroopList(List<comm.TroopQty> troopsListData)
	{

		ManifestVO troopManifest = (PureMVC.Patterns.Facade.Instance.RetrieveProxy("ManifestProxy") as ManifestProxy).ManifestVO;
		List<TroopManifestVO> cityTroopList = troopManifest.city_troops_list["capital"];
		
		troopsListData.Sort(delegate(comm.TroopQty x, comm.TroopQty y)
		                    {
			// Each troop's rank is its position in the capital troop list. A troop with no
			// manifest entry, or not in that list, ranks -1 and sorts first. For example, x at 3
			// and a missing y give 3 - (-1) = 4, so y goes before x.
			int xIndex = cityTroopList.FindIndex(delegate(TroopManifestVO obj)
			                                     {
				return troopManifest.GetTroopManifestVO(x.troop) != null && obj.type == troopManifest.GetTroopManifestVO(x.troop).type;
			});
			int yIndex = cityTroopList.FindIndex(delegate(TroopManifestVO obj)
			                                     {
				return troopManifest.GetTroopManifestVO(y.troop) != null && obj.type == troopManifest.GetTroopManifestVO(y.troop).type;
			});
			return xIndex - yIndex;
		});
		
		return troopsListData;		
	}
	#endregion
}

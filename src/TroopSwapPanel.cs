/*
 * Two-page sliding panel with a troop list at page 0 and a troop detail at page 1, both
 * instantiated from prefabs in Awake. Clicking a list item, or calling TroopListItemInfo, slides
 * to the detail page, resets its scroll and fills it through OpenDetail. When troop evolution is
 * active, OpenDetail fetches per-troop bonus attributes, requesting and caching the list on first
 * use. It passes null bonuses when evolution is off or the request fails. Open returns to the list
 * page and reloads its table.
 */
using UnityEngine;

using PrivetorUtilities;

/// <summary>
/// 兵种三转升级界面
/// 用于兵种查看
/// </summary>
public class TroopSwapPanel : SliderSwapPanel, IUIPage
{
	[HideInInspector]
	public TroopList troopList;
	[HideInInspector]
	public TroopDetail troopDetail;
	
	public TroopList troopListPrefab;
	public TroopDetail troopDetailPrefab;
	
	public event System.EventHandler OpeningComplete;
	public event System.EventHandler ClosingComplete;
	public event System.EventHandler GoBack;
	
	private object data;

	public override void Awake()
	{	
		base.Awake();
		
		// Skips creating pages outside play mode, such as in the editor.
		if (!Application.isPlaying)
			return;
		
		troopList = Instantiate(troopListPrefab) as TroopList; 
		troopDetail = Instantiate(troopDetailPrefab) as TroopDetail;

		// The page ids "troopList" and "troopDetail" are what Open compares against CurrentPageID.
		AddPageAt(0, "troopList", troopList.gameObject);
		AddPageAt(1, "troopDetail", troopDetail.gameObject);
		
		troopList.clickItemHandler += new System.EventHandler<ListItem.ItemEventArgs>(ClickTroopListItemHandler);
	}
	
    /// <summary>
    /// 兵种详情
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
	private void ClickTroopListItemHandler(object sender, ListItem.ItemEventArgs e)
	{
		OpenPageAt(1);
		troopDetail.scrollView.ResetPosition();

#region 兵种进化属性
		TroopManifestVO troopManifestVO = (TroopManifestVO)e.body;
		OpenDetail(troopManifestVO);
    }

    /// <summary>
    /// 打开兵种(三转)详情
    /// </summary>
    /// <param name="vo"></param>
    void OpenDetail(TroopManifestVO vo)
    {
        TroopUpgradeProxy tu = ApplicationFacade.Instance.RetrieveProxy("TroopUpgradeProxy") as TroopUpgradeProxy;
        // Without evolution, the detail receives no bonus data.
        if (!tu.IsEvolution)
        {
            troopDetail.UpdateContent(vo, null);
            return;
        }

        // 如果请求兵种属性列表为空, 请求兵种属性列表
        if (tu.GetTroopAdvAttrList() == null)
        {
            // 请求成功
            tu.RequestTroopAdvList(delegate(object param)
            {
                // 更新属性
                adv.TroopAdv t = tu.GetTroopAdvAttr(vo.type);
                // Runs after the request succeeds; the final true argument marks the data for
                // caching, so later opens take the else branch.
                troopDetail.UpdateContent(vo, t);
            },
            // 请求失败
            delegate()
            {
                troopDetail.UpdateContent(vo, null);
            }, 
            // cache data
            true);
        }
        // 如果列表不为空, 更新详细信息
        else
        {
            adv.TroopAdv t = tu.GetTroopAdvAttr(vo.type);
            troopDetail.UpdateContent(vo, t);
        }
#endregion
    }

	public void TroopListItemInfo(TroopManifestVO vo)
	{
		OpenPageAt(1);
		troopDetail.scrollView.ResetPosition();

        OpenDetail(vo);
	}
	
	public virtual object Data
	{
		get { return data; }
		set { data = value; }
	}
	
	public virtual void Open()
	{

		if(CurrentPageID != "troopList")
			OpenPageAt(0);

		// Checks again because the reload applies only when the list page is current.
		if(CurrentPageID == "troopList")	
			troopList.tableView.ReloadData ();
	}
	
	public virtual void Close()
	{
	}
}

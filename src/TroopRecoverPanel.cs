/*
 * Popup that lists troops recoverable after a battle report and shows the ruby cost in lblNum.
 * SetHandlers stores the "recover" callback, and SetData stores the units and message id, reloads
 * the table and recomputes the cost. The table view pulls rows through CellOfList and GetTotalNum,
 * which read the same units list. Pressing recover compares the cost with the player's rubies,
 * then opens the quick shop, passes the request to the callback, or warns that nothing can be
 * recovered.
 */
using System.Collections.Generic;
using PrivetorUtilities;

/// <summary>
/// 兵种恢复界面
/// </summary>
public class TroopRecoverPanel : AGenericPopPanel
{
	public TableView tableView;
	public TroopUnitListItem itemTemplate;
	public UIImageButton btnRecover;
	public UILabel lblNum;
	public UILabel lblDesc;
	/// <summary>
	/// Shared by the table callbacks, the cost calculation and the recover request, and null until
	/// SetData runs.
	/// </summary>
	List<SelectedTroopsVO> units;
	long message_id;
    public System.Action<object> _recover;

	void Awake()
	{
		tableView.itemForRowAtIndexPath = new TableView.GetItem(CellOfList);
		tableView.numOfRows = new TableView.NumOfRows(GetTotalNum);
	}

    /// <summary>
    /// 恢复按钮点击
    /// </summary>
	public void OnRecoverButtonPressed()
	{
		// With no recover handler set, the button does nothing.
		if(_recover != null)
		{
			int rubies = BattleReportVO.CalcRecoverableRubies(units);
			if(rubies > 0)
			{
				// A cost above the player's balance opens the quick-shop payment list instead of
				// recovering.
				if(rubies > PlayerProxy.Instance.PlayerVO.rubies)
				{
					ApplicationFacade.Instance.SendNotification("requestPaymentList", StoreKitManager.TYPE_QUICK_SHOP);
					return;
				}

				// Payload handed to the recover handler, holding the cost, the troop list and the
				// report message id.
				Dictionary<string, object> data = new Dictionary<string, object>();
				data.Add("rubies", rubies);
				data.Add("troops", units);
				data.Add("message_id", message_id);

				_recover(data);
			}
			else{
				// A cost of 0 or less shows a warning confirmation instead of calling the handler.
				ConfirmationVO confirmationVO = new ConfirmationVO(DI18n.T("dialogs.report.recover-zero"), DI18n.T("common.warning"), true, 2);
				ApplicationFacade.Instance.SendNotification("showConfirmation", confirmationVO);				
			}
		}
	}
    /// <summary>
    /// 设置界面句柄
    /// </summary>
    /// <param name="handlers"></param>
	public override void SetHandlers(System.Collections.Generic.Dictionary<string, System.Action<object>> handlers)
	{
        // The dictionary indexer throws if handlers has no "recover" entry.
        _recover = handlers["recover"];
	}

    /// <summary>
    /// 设置数据
    /// </summary>
    /// <param name="data"></param>
    public override void SetData(object data)
    {
		TroopRecoverPanelVO obj = data as TroopRecoverPanelVO;
		
		units = obj.units;
		message_id = obj.message_id;

		// The table reloads only when there are units, while ReCalcRubies runs either way.
		if(units.Count > 0){
			tableView.ReloadData();
		}
		
		ReCalcRubies();
	}

    /// <summary>
    /// 重新计算魔石
    /// </summary>
	public void ReCalcRubies()
	{
		int rubies = BattleReportVO.CalcRecoverableRubies(units);
		lblNum.text =  rubies.ToString();
	}

    /// <summary>
    /// 获取列表单元
    /// </summary>
    /// <param name="tableView"></param>
    /// <param name="index"></param>
    /// <returns></returns>
	ListItem CellOfList(TableView tableView, int index)
	{
		// Reuses a pooled item of this type when one is available, otherwise clones itemTemplate.
		TroopUnitListItem item = tableView.DequeueReusableItem(TroopUnitListItem.TypeName) as TroopUnitListItem;
		if(item == null){
			item = tableView.CreatNewItem(itemTemplate) as TroopUnitListItem;
		}

		// An out-of-range index returns the item without assigning new data.
		if(index < units.Count){
			item.Data = units[index];
		}

		return item;
	}

    /// <summary>
    /// 获取总行数
    /// </summary>
    /// <param name="tableView"></param>
    /// <returns></returns>
	int GetTotalNum(TableView tableView)
	{
		return units.Count;
	}

    /// <summary>
    /// 界面数据
    /// </summary>
	public class TroopRecoverPanelVO
	{
		public long message_id;
		public List<SelectedTroopsVO> units;
		public TroopRecoverPanelVO(long id, List<SelectedTroopsVO> units)
		{
			this.message_id = id;
			this.units = units;
		}
	}
}

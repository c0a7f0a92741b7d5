/*
 * Fills a world boss battle report header: the time label gets the report's creation time, and the
 * id label gets a localized template filled with the report id and the current player's realm.
 */
using UnityEngine;
using System.Collections.Generic;
public class ReportWorldBossTitle : MonoBehaviour
{
	public UILabel lblMessageId;
	public UILabel lblMessageTime;
	
	public void SetData(WorldBossBattleReportVO vo)
	{
		lblMessageTime.text = vo.created_at.ToString("MMM d, HH:mm");
		
		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic["id"] = vo.id.ToString() +" " + PrivetorUtilities.DI18n.T("common.realm") + ": " +PlayerProxy.Instance.PlayerVO.realm_id;
		lblMessageId.text = PrivetorUtilities.DI18n.T("dialogs.report.battleid", dic);
	}
}

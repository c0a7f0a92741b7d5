/*
 * Fills a scroll list with one row per alliance member and passes a row's assign choice on to this
 * component's own handler. Each call rebuilds the rows from a cloned template. An empty list swaps
 * the column headers for a no-data tip.
 */
using System.Collections.Generic;
using UnityEngine;
using PrivetorUtilities;

public class AllianceAssignLeaderList : MonoBehaviour
{
	public delegate void AssignLeader(AllianceMemberVO vo);

	public UILabel memberName;
	public UILabel memberMight;
	public UILabel tip;

	public GameObject line;

	public DScrollList scrollList;
	public AllianceAssignLeaderListItem itemTemplate;

	public AssignLeader assignHandler;

	void Awake()
	{
		this.memberName.text = DI18n.T("common.name");
		this.memberMight.text = DI18n.T("common.power");
		this.tip.text = DI18n.T("common.no-data");
	}

	public void UpdateContent(List<AllianceMemberVO> list)
	{
		// Clears the old rows first, so repeated calls replace the list instead of adding to it.
		scrollList.RemoveAll(true);

		AllianceAssignLeaderListItem comp = null;
		for(int i=0;i<list.Count;i++){
			comp = GameObject.Instantiate(itemTemplate) as AllianceAssignLeaderListItem;
			scrollList.AddItem(comp.gameObject);
			comp.assignHandler = Assign;
			comp.UpdateContent(list[i]);
		}

		// After the loop, comp holds the last row created, so only the final row loses its divider
		// line; it stays null when the list is empty.
		if (comp != null){
			comp.line.gameObject.SetActive(false);
		}

		if (list.Count > 0) {
			this.tip.gameObject.SetActive(false);

			this.memberName.gameObject.SetActive(true);
			this.memberMight.gameObject.SetActive(true);
			this.line.gameObject.SetActive(true);
		} else {
			this.tip.gameObject.SetActive(true);
			
			this.memberName.gameObject.SetActive(false);
			this.memberMight.gameObject.SetActive(false);
			this.line.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Each row's handler points here, so assignHandler must be set before any row calls it.
	/// </summary>
	void Assign(AllianceMemberVO vo)
	{
		assignHandler(vo);
	}
}

/*
 * A single member row that shows the member's name and formatted power. It keeps the member so
 * that Assign can pass that same object back to the handler the list set.
 */
using UnityEngine;
using PrivetorUtilities;

public class AllianceAssignLeaderListItem : MonoBehaviour
{
	public delegate void AssignLeader(AllianceMemberVO vo);

	public UILabel memberName;
	public UILabel memberMight;
	public UILabel assignButtonLabel;

	public UIImageButton assignButton;

	public UISlicedSprite line;

	public AllianceMemberVO vo;

	public AssignLeader assignHandler;

	void Awake()
	{
		this.assignButtonLabel.text = DI18n.T("common.assign");
	}

	public void UpdateContent(AllianceMemberVO vo)
	{
		// Stored so that Assign reports the member this row is currently showing.
		this.vo = vo;
		StringFormatter.FormatTextFieldString(this.memberName, vo.name);
		this.memberMight.text = Utils.FormattedNumber(vo.might)+"";
	}

	void Assign()
	{
		assignHandler(vo);
	}
}

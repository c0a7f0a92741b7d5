using System;
using PrivetorUtilities;

/// <summary>
/// A row of the pending join requests: the applicant's name and power. A click shows the
/// applicant; in edit mode its check box selects the row for a bulk approve or reject.
/// </summary>
public class AlliancePendingRequestListItem : ListItem
{
	new public static string TypeName = "AlliancePendingRequestListItem";

	public UILabel nameLabel;
	public UILabel powerLabel;

	public event EventHandler<ItemEventArgs> clickItemHandler;

	public override string Type
	{
		get { return TypeName; }
	}

	public override object Data
	{
		get { return rowData; }
		set
		{
			rowData = value;
			UpdateContent();
		}
	}

	public override void UpdateContent()
	{
		AllianceMemberVO member = rowData as AllianceMemberVO;
		StringFormatter.FormatTextFieldString(nameLabel, member.name);
		powerLabel.text = Utils.FormattedNumber(member.might);
	}

	void OnClick()
	{
		if (clickItemHandler != null)
		{
			clickItemHandler(this, new ItemEventArgs(rowData, ItemType.CLICK));
		}
	}

	/// <summary>
	/// The check box's state change (NGUI calls it by name).
	/// </summary>
	void OnActivate(bool isChecked)
	{
		OnCheck(isChecked);
	}
}

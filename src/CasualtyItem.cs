/*
 * Shows one casualty row: the Data setter reads a list of strings and writes entry 0 to the troop
 * name label, entry 1 to fought and entry 2 to survived.
 */
using System.Collections.Generic;

public class CasualtyItem : ListItem {
	public UILabel fought;
	public UILabel survived;
	public UILabel troopName;
	
	public CasualtyItem () {}

	public override object Data {
		get {return data;}
		set {
			data = value;
			IList<string> casualty = data as IList<string>;
			StringFormatter.FormatTextFieldString(troopName, casualty[0]);
			fought.text = casualty[1];
			survived.text = casualty[2];
		}
	}

	public override void SetHandlers(Dictionary<string, System.EventHandler<ListItem.ItemEventArgs>> handlers) {}
}

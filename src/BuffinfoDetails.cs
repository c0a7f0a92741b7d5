/*
 * Details page that sets its no-items label from the localized "buff-no-items" key on Start.
 */
using UnityEngine;
using PrivetorUtilities;

public class BuffinfoDetails : MonoBehaviour
{
	public TableView tableView;
	public ShopListItem itemTemplate;

	public UILabel lblNoMessage;
	
	public void Start(){
		lblNoMessage.text = DI18n.T("buff-no-items");
	}
}

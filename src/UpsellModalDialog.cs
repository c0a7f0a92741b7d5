using UnityEngine;

/// <summary>
/// The upsell dialog of an event trigger: its text, the player's rubies and the shop rows of the
/// items it offers.
/// </summary>
public class UpsellModalDialog : MonoBehaviour
{
	public UILabel lblDesc;
	public UILabel lblRuby;
	public TableView tableView;
	public ShopListItem itemTemplate;
}

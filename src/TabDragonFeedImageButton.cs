/*
 * References to a dragon feed tab's icon, label and tab button.
 */
using UnityEngine;

public class TabDragonFeedImageButton : MonoBehaviour {
	public UISprite icon;
	public UILabel Label;
	public UITabButton tabButton;
}

/*
 * Exposes a title bar's label text through the Label property.
 */
using UnityEngine;

public class SelectTitleBar : MonoBehaviour
{
	public UILabel label;
	public UISprite bg;

	public string Label {
		set {
			label.text = value;
		}
		get {
			return label.text;
		}
	}
}

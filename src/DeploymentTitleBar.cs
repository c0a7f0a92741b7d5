/*
 * Section header row whose Label property reads and writes the text of its UILabel.
 */
using UnityEngine;

public class DeploymentTitleBar : MonoBehaviour {
	
	public UILabel label;
	public UISprite bg;
	
	public string Label {
		get{
			return label.text;
		}
		set
		{
			label.text = value;
		}
	}
}

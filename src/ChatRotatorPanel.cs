/*
 * UIPanel holding an icon sprite and description label; Awake is empty.
 */
using UnityEngine;

public class ChatRotatorPanel : UIPanel 
{
	public UISprite iconSprite;
	public UILabel descLabel;
	
	public void Awake()
	{
	}
}

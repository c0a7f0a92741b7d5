/*
 * A treasure marker that swaps its open and closed textures, holds its threshold in index, and
 * raises OpenDetailsHandler when OpenDetails runs.
 */
using UnityEngine;

public class FiveRewardScore:MonoBehaviour {
	public event System.EventHandler OpenDetailsHandler;
	public LoadTexture texOpen;
	public LoadTexture texClose;
	public UISprite lblBg;
	public UILabel lblScore;

	public long index = 0;
	public FiveRewardScore ()
	{
	}

	public void UpdateTexStatus(bool isOpen){
		texOpen.gameObject.SetActive(isOpen);
		texClose.gameObject.SetActive(!isOpen);
	}

	private void OpenDetails(){
		OpenDetailsHandler(this,System.EventArgs.Empty);
	}
}

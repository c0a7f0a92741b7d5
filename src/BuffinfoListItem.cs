/*
 * List row for one BuffInfoVO. UpdateContent fills the sprite, title and description and shows the
 * timer widgets only while the buff is active. When the buff can't be clicked, it shows the dragon
 * level text and disables the background button. BuffinfoSwapPanel calls UpdateProgress on every
 * row to refresh the remaining time.
 */
using UnityEngine;
using PrivetorUtilities;

public class BuffinfoListItem : DListItem
{	
	public static string TypeName = "BuffinfoListItem";
	
	public UISprite timeIco;
	public UISlider progressBar;
	public UILabel progressLabel;
	
	public UILabel dragonDesc;
	
	private BuffInfoVO buffVo;
	
	public override string Type {
		get {
			return TypeName;
		}
	}

	public override void UpdateContent ()
	{
		buffVo = Data as BuffInfoVO;
		if(image == null){
			return;
		}
		
		image.spriteName = buffVo.imgName;
		
		title.text = buffVo.title;
		description.text = buffVo.desc;
		
		SetProgressBar(buffVo.Buffing);
		if (!buffVo.canClick) {
			dragonDesc.gameObject.SetActive(true);
			dragonDesc.text = buffVo.dragonBuffLevelDesc;
			bgButton.enabled = false;
		} else {
			if(dragonDesc != null) {
				dragonDesc.gameObject.SetActive(false);	
			}
			bgButton.enabled = true;
		}
		UpdateProgress();
	}
	
	void SetProgressBar(bool isShow)
	{
		// Rows that are inactive in the hierarchy keep their widget state unchanged.
		if(!this.gameObject.activeInHierarchy){
			return;           
		}
		timeIco.gameObject.SetActive(isShow);
		progressBar.gameObject.SetActive(isShow);
		progressLabel.gameObject.SetActive(isShow);
	}

	public bool UpdateProgress()
	{
		bool isTimeOut = false;
		
		// Returns true only after the buff has stopped, and then hides the timer; a row with no
		// data returns false.
		if(buffVo != null) {
			progressLabel.text = buffVo.FormattedRemainningTime();
			if(!buffVo.Buffing)	{
				isTimeOut = true;
				SetProgressBar(false);
			}
		}
	
		return isTimeOut;
	}
	
}

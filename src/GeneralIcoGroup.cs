/*
 * Shows a general's merge count with its star image and its level, hiding each one when the
 * general is null or the value is zero or less.
 */
using UnityEngine;

public class GeneralIcoGroup : MonoBehaviour 
{
	public UILabel lblStar;
	public UILabel lblLevel;

    public UISprite imgStar;
	
	public void SetData(GeneralVO vo)
	{
		if(vo != null && vo.merged_times >0){
			lblStar.gameObject.SetActive(true);
            imgStar.gameObject.SetActive(true);
			lblStar.text = vo.merged_times.ToString();
		}else{
			lblStar.gameObject.SetActive(false);
            imgStar.gameObject.SetActive(false);
		}
		
		if(vo != null &&vo.level >0){
			lblLevel.gameObject.SetActive(true);
			lblLevel.text = vo.level.ToString();
		}else{
			lblLevel.gameObject.SetActive(false);
		}
		
	}
}

/*
 * Loads skin textures for a festival dialog and shows a countdown. Every skin setter goes through
 * SetTexture, which hides the texture's object, requests the asset and shows it only when a
 * Texture2D arrives. UpdateTime formats the remaining time.
 */
using UnityEngine;
using System;
using PrivetorUtilities;

public class FestivalDialog : MonoBehaviour
{

	public UILabel lblTimeLeft;

	public UILabel lblTime;

	public UILabel lblDesc;

	public UITexture headerSkin;

	public UITexture itemSkin;

	public TableView tableView;

	public ShopListItem itemTemplate;

	public void SetData()
	{
	
		SetTexture(headerSkin, "chrismas_headerskin");
		
		SetTexture(itemSkin, "christmas_itemskin");
	
	
	}
	
	public void SetHeaderSkin(string skinName)
	{
	
		SetTexture(headerSkin, skinName);
	
	}
	
	public void SetItemSkin(string skinName)
	{
	
		SetTexture(itemSkin, skinName);
	
	}
	
	private void SetTexture(UITexture skin, string texture)
	{
		
		skin.gameObject.SetActive(false);
		
		Action<Texture2D> callBack = delegate(Texture2D obj)
		{
		
			if(skin != null ){
			
				if(obj != null)
				{
			
					skin.mainTexture = obj;
				
					skin.gameObject.SetActive(true);
			
				}else{
			
					skin.gameObject.SetActive(false);
				
				}
			
			}  	
		
		};
			
		AssetManagerInternal.Instance.LoadAsset(skin, texture, string.Empty, typeof(Texture2D), (Action<UnityEngine.Object>)((UnityEngine.Object obj) => {
			// Unity's bool conversion of an Object is false for null or destroyed objects, so
			// callBack gets null and the skin stays hidden.
			if ((bool)obj)
			{
				callBack(AssetUtils.ConvertToTexture2D(obj));
			}
			else 
			{
				callBack(null);
			}
		}), false);
	}
	
	public void UpdateTime(int num)
	{
	
		// A zero or negative count leaves both labels unchanged.
		if(num > 0)
		{
	
			uint FormatDay = 7u;		
		
			lblTime.text = StringFormatter.FormatTime4(num, FormatDay);
	
			Utils.ConnectLabel(lblTimeLeft,lblTime);
		
		}
	
	}
	

}

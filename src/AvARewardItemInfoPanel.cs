/*
 * Shows a reward item's name, owned count and icon in a popup panel, and flips the panel's arrow
 * between top and bottom.
 */
using UnityEngine;
using PrivetorUtilities;

public class AvARewardItemInfoPanel : MonoBehaviour
{ 
	public UILabel ItemNameLbl;
	public LoadTexture ItemThumb;
	public UILabel ownedLbl;
	public GameObject Arrow;
	public GameObject MainContainer;
	
	
	ItemVO data;
	public ItemVO Data{
		get{return data;}
		// Assigning Data rewrites the labels and icon at once, so a null value throws inside Init.
		set{
			data = value;
			Init();
		}
	}
	
	void Init ()
	{
		ItemNameLbl.text = DI18n.T("items."+data.name+".name");
		ownedLbl.text = DI18n.T("common.items-owned")+":"+data.count;
		ItemThumb.spriteName = data.icon;
	}
	
	
	
	
	bool isArrowOnBottom;
	public bool IsArrowOnBottom{
		get{ return isArrowOnBottom;}
		// With the arrow on the bottom, the container is raised by its own measured height and the
		// arrow is turned 180 degrees; otherwise both go back to the origin.
		set{
			isArrowOnBottom = value;
			float panelHeight = NGUIMath.CalculateRelativeWidgetBounds(transform,MainContainer.transform).size.y;
			
			Vector3 position = IsArrowOnBottom?
					new Vector3(0,panelHeight): Vector3.zero;
			
			float zAngle =  IsArrowOnBottom ? 180f : 0;
			
			Arrow.transform.localEulerAngles = new Vector3(0,0, zAngle);
			
			MainContainer.transform.localPosition = position;
				
		}
	}
	
	public class ItemVO
	{
		public string icon;
		public string name;
		public long count;
		
	}
}

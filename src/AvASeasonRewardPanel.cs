/*
 * Stacks one AvASeasonRewardDetail per reward bracket down the scroll view's drag panel, then
 * updates the scroll bounds.
 */
using UnityEngine;
using System.Collections.Generic;

public class AvASeasonRewardPanel : MonoBehaviour {
	public UILabel titleLabel;
	public AvASeasonRewardDetail itemTemplate;
	public ScrollView scrollView;
	public UIDraggablePanel draggablePanel;
	public UIGrid grid;
	public List<AvASeasonRewardDetail> itemList = new List<AvASeasonRewardDetail>();

	public void Awake()
	{
		// Replaces the inspector value with the ScrollView on this same object.
		this.scrollView = base.GetComponent<ScrollView>();
	}
	
	public void UpdateContent(List<AvAProxy.Status.SeasonRewards> vo)
	{
		float y = 0;
		for(int i=0; i<vo.Count; i++)
		{
			AvASeasonRewardDetail item = (AvASeasonRewardDetail)GameObject.Instantiate(itemTemplate);
			item.GetComponent<UIDragPanelContents>().enabled = false;
			item.titleLabel.gameObject.SetActive(true);
			item.UpdateContent(vo[i]);
			Vector3 itemScale = item.transform.localScale;
			item.transform.parent = scrollView.dragPanel.transform;
			item.transform.localScale = itemScale;
			item.transform.localPosition = new Vector3(0,y, 0);
			Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(item.transform);
			
			// Each next item starts 15 units below the lowest point of the current one, measured
			// in the item's own space.
			y += bounds.min.y-15f;
			itemList.Add(item);
		}
		this.scrollView.UpdateBounds();
	}
}

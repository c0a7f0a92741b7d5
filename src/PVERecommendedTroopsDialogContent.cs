/*
 * Sizes a dialog's content area around a list of recommended PVE troops. Assigning
 * RecommendedTroops shows or hides the list and fills it. It then picks a height from the troop
 * count, the drop item's title state and, while a field boss runs, the boss result item count.
 * Finally it resizes the BoxCollider and asks the PopupDialog to update its size. CurrentDropItem
 * should run before the assignment, because the height and list position depend on droplistitem.
 */
using System.Collections.Generic;
using UnityEngine;

public class PVERecommendedTroopsDialogContent : DialogContent
{
	public PVERecommendedTroopsList RecommendedTroopsList;
	public UILabel trooplabel;
	public DropListItem dropListItem;
	public DropListItem droplistitem;
	
	public float DefaultHeight;
	public float WithRecommendedTroopsListLargeHeight;
	public float WithRecommendedTroopsListSmallHeight;

	public override void Awake()
	{
		base.Awake();
		// Assigning null sets up the collapsed layout: the list is hidden and the height is
		// DefaultHeight, unless the field boss rules below apply.
		RecommendedTroops = null;
	}

	public void CurrentDropItem()
	{
		DropListItem tmpDropListItem  = Instantiate(dropListItem) as DropListItem;
		droplistitem = tmpDropListItem;
		RecommendedTroopsList.AddItem(tmpDropListItem.gameObject);
	}

	public IList<PVERecommendedTroopVO> RecommendedTroops
	{
		get
		{
			return recommendedTroops;
		}
		set
		{
			recommendedTroops = value;
			// Without a list, only the stored value changes; the collider and dialog are left
			// untouched.
			if (RecommendedTroopsList == null)
			{
				return;
			}
			
			int recommendedTroopsCount = (value != null ? value.Count : 0);

			bool hasRecommendedTroops = (recommendedTroopsCount > 0);
			RecommendedTroopsList.gameObject.SetActive(hasRecommendedTroops); 

			if (hasRecommendedTroops)
			{
				RecommendedTroopsList.RecommendedTroops = value;
			}
			if (droplistitem != null && !droplistitem.itemNoHave) 
			{
				RecommendedTroopsList.transform.localPosition = new Vector3 (12f, -490f, -1f);
			}

			float height;
			ManifestVO manifest = (PureMVC.Patterns.Facade.Instance.RetrieveProxy("ManifestProxy") as ManifestProxy).ManifestVO;
			// While a field boss runs and the drop item has an empty map type, the count used for
			// sizing comes from the wild boss recommendations instead of the assigned list.
			if (FieldBossProxy.Instance.WhetherFieldBossRunning() && droplistitem != null && droplistitem.maptype == "")
			{
				IList<TroopVO> fieldBossRecommendedTroopsList = manifest.GetPVERecommendedTroops (ManifestVO.PVEType.WILDBOSS, 0);
				recommendedTroopsCount = fieldBossRecommendedTroopsList.Count;
			}
			switch (recommendedTroopsCount)
			{
			case 0:
				height = DefaultHeight;
				break;
			case 1:
				if (droplistitem != null)
				{
					if (!droplistitem.addTitleLbl.gameObject.activeSelf)
					{
						height = WithRecommendedTroopsListSmallHeight + 20;
					}
					else
					{
						height = WithRecommendedTroopsListLargeHeight + 20;
					}
				}
				else
				{
					height = WithRecommendedTroopsListLargeHeight;
				}
				break;
			default:
				height = WithRecommendedTroopsListLargeHeight;
				break;
			}

			if (FieldBossProxy.Instance.WhetherFieldBossRunning() && droplistitem != null && droplistitem.maptype == "")
			{
				// This overrides the count-based height; for example, 6 result items give
				// WithRecommendedTroopsListLargeHeight + 70.
				if (FieldBossProxy.Instance.fieldBossVO.result.items.Length < 5)
				{
					height = WithRecommendedTroopsListSmallHeight + 30;
				}
				else if (FieldBossProxy.Instance.fieldBossVO.result.items.Length >= 5 && FieldBossProxy.Instance.fieldBossVO.result.items.Length < 9)
				{
					height = WithRecommendedTroopsListLargeHeight + 70;
				}
				else
				{
					height = WithRecommendedTroopsListLargeHeight + 140;
				}
			}

			BoxCollider collider = this.collider as BoxCollider;
			Vector3 colliderSize = collider.size;
			colliderSize.y = height;
			collider.size = colliderSize;
			Vector3 colliderCenter = collider.center;
			// Centering at -height/2 keeps the collider's top edge at y 0 and grows it downward; a
			// height of 300 spans 0 to -300.
			colliderCenter.y = -height / 2.0f;
			collider.center = colliderCenter;

            if (Dialog != null)
			{
				(Dialog as PopupDialog).UpdateSize();
			}
		}
	}

	private IList<PVERecommendedTroopVO> recommendedTroops;
}

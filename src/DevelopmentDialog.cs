/*
 * Each Add clones the item prefab under the grid, resets its placement, sets its label and
 * callback, then repositions the grid.
 */
using UnityEngine;

public class DevelopmentDialog : MonoBehaviour
{
	public UIGrid grid;
	
	public DevelopmentItem developmentItemPrefab;
	
	public void Add(string txt, System.Action callBack)
	{
		DevelopmentItem item = Instantiate(developmentItemPrefab) as DevelopmentItem;
		item.transform.parent = grid.transform;
		item.transform.localPosition = Vector3.zero;
		item.transform.localScale = Vector3.one;
		item.SetTxt(txt,callBack);
		
		grid.Reposition();
	}
}

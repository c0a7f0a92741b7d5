/*
 * Builds one list item per bag under the grid, repositions the grid, then sets the scroll panel's
 * clip height so every row fits.
 */
using UnityEngine;
using System.Collections.Generic;

public class JumpToDialog : MonoBehaviour {
	public JumpToListItem itemPrefab;
	public UIGrid grid;
	public ScrollView scrollView;

	public void Init(List<JumpToMediator.JumpToBag> bags){
		for(int i = 0;i < bags.Count;++i){
			JumpToListItem card = Instantiate(itemPrefab) as JumpToListItem;
			card.transform.parent = grid.transform;
			card.transform.localScale = Vector3.one;
			card.transform.localPosition = Vector3.zero;
			card.Init(bags[i].icon, bags[i].desc, bags[i].action);
		}
		grid.Reposition();

		float itemHeight = grid.cellHeight;
		float gridPaddingtop = 60f;//不知道为什么，grid有60像素不知道放哪了
		Vector4 clipRange = scrollView.dragPanel.panel.clipRange;
		// With 3 bags and a cellHeight of 100, the height is 360 and the centre y is -180, so the
		// clip area extends downward from the panel origin.
		clipRange.w = bags.Count * itemHeight + gridPaddingtop;
		clipRange.y = - clipRange.w * 0.5f;
		scrollView.dragPanel.panel.clipRange = clipRange;
	}
}

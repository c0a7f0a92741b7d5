/*
 * Slider panel that pairs the category list (page 0) with the ranking page (page 1). Both are
 * built from prefabs only while the game is playing.
 */
using UnityEngine;

public class LeaderBoardTypeSwapPanel : SliderSwapPanel {
	
	public LeaderBoardMightPage mightPagePrefab;
	public LeaderBoardTypeList typeListPrefab;
	
	public LeaderBoardMightPage mightPage;
	public LeaderBoardTypeList typeList;
	
	public delegate void ClickHandler(string type, string title);
	public ClickHandler clickTypeListItemHandler;
	
	public	UILabel	endTime;
	public UILabel lastUpdateTime;
	
	public override void Awake()
	{
		base.Awake();
		
		if (Application.isPlaying)
		{
			typeList = Instantiate(typeListPrefab) as LeaderBoardTypeList;
			mightPage = Instantiate(mightPagePrefab) as LeaderBoardMightPage;
			
			AddPageAt(0, "typeList", typeList.gameObject);
			AddPageAt(1, "mightPage", mightPage.gameObject);
			typeList.clickItemHandler = ClickItem;
		}
	}
	
	/// <summary>
	/// Choosing a category slides to the ranking page first, then passes the type and title outward
	/// through clickTypeListItemHandler.
	/// </summary>
	public void ClickItem(string type, string title)
	{
		OpenPageAt(1, null);
		clickTypeListItemHandler(type, title);
	}
}

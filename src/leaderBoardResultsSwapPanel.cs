/*
 * Slider panel with the results list at page 0 and a ranking page at page 1. Both are instantiated
 * from prefabs in Awake only while the game is playing, so an editor-time Awake adds no pages.
 */
using UnityEngine;

public class LeaderBoardResultsSwapPanel : SliderSwapPanel {
	
 	public LeaderBoardResultsList resultsListPrefab;
	public LeaderBoardMightPage mightPagePrefab;
	
	public LeaderBoardMightPage mightPage;
	public LeaderBoardResultsList resultsList;
	
	public delegate void ClickHandler(string type);
	public ClickHandler clickTypeListItemHandler;
	
	public override void Awake()
	{
		base.Awake();
		
		if (Application.isPlaying)
		{
			resultsList = Instantiate(resultsListPrefab) as LeaderBoardResultsList;
			mightPage = Instantiate(mightPagePrefab) as LeaderBoardMightPage;
			
			AddPageAt(0, "resultsList", resultsList.gameObject);
			AddPageAt(1, "mightPage", mightPage.gameObject);
		}
	}
}

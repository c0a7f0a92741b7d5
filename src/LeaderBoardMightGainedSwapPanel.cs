/*
 * Two-page slider panel that, in play mode only, instantiates the might-gained list page and its
 * detail page from prefabs and registers them as pages 0 and 1. The endTime and lastUpdateTime
 * labels are not used here.
 */
using UnityEngine;

public class LeaderBoardMightGainedSwapPanel : SliderSwapPanel
{
	
	public LeaderBoardMightGainedPage mightGainedPagePrefab;
    
	public LeaderBoardMightGainedDetail mightGainedDetailPrefab;
        
    public LeaderBoardMightGainedPage mightGainedPage;
    
	public LeaderBoardMightGainedDetail mightGainedDetail;
	
	public UILabel endTime;
	
	public UILabel lastUpdateTime;
	
	/**Method called by system to intialize the class**/
    public override void Awake ()
	{
        base.Awake ();
        
       	if (Application.isPlaying) {
			mightGainedPage = Instantiate(mightGainedPagePrefab) as LeaderBoardMightGainedPage;
			mightGainedDetail = Instantiate(mightGainedDetailPrefab) as LeaderBoardMightGainedDetail;

			AddPageAt (0, "researchList", mightGainedPage.gameObject);
			AddPageAt (1, "researchDetail", mightGainedDetail.gameObject);
       }
	}
}

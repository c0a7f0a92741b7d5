/*
 * Holds the two-tab panel for leaderboards and history and its fold animation. In play mode, Awake
 * creates both pages from prefabs and opens the leaderboards. Init and the Fresh methods pass the
 * activity data on to the pages. OnFold moves the tab panel and arrow with iTween, resizes the
 * background, and switches the chest effects through the tween's start and complete callbacks.
 */
using UnityEngine;
using System.Collections;
using PrivetorUtilities;

public class WorldBossMainSwapPanel : MonoBehaviour
{
	private Transform tapPanel;
	public SwapPanel swapPanel;
	public UISprite bg;
	public UISprite arrow;

	public GameObject leaderBoardPanelPrefab;
	public GameObject historyPanelPrefab;

    [HideInInspector] public WorldBossMainBoardsPanel leaderBoardPanel;
    [HideInInspector] public WorldBossMainHistoryPanel historyPanel;

	void Awake()
	{
		// Does nothing outside play mode, so the pages are not created in the editor.
		if ( !Application.isPlaying )
			return;

		// The fold animation moves this parent of the swap panel.
		tapPanel = swapPanel.transform.parent;

		GameObject leaderBoardPanelObject = Instantiate( leaderBoardPanelPrefab ) as GameObject;
		GameObject historyPanelObject = Instantiate(historyPanelPrefab) as GameObject;

		leaderBoardPanel = leaderBoardPanelObject.GetComponent<WorldBossMainBoardsPanel>();
		historyPanel =  historyPanelObject.GetComponent<WorldBossMainHistoryPanel>();

		// The order in which pages are added sets the indexes: 0 is leaderboards and 1 is history,
		// which OnClickBoards and OnClickHistory rely on.
		swapPanel.AddPage( "leaderboards", DI18n.T( "dialogs.tab.leaderboards" ), leaderBoardPanel.gameObject );
		swapPanel.AddPage( "history", DI18n.T( "dialogs.arena.tab.history" ), historyPanel.gameObject );
		
		swapPanel.OpenPageAt( 0 );
	}

	public void Open()
	{

	}

	public void Close()
	{

	}

	public void OnClickBoards()
	{
		swapPanel.OpenPageAt( 0 );
	}

	public void OnClickHistory()
	{
		swapPanel.OpenPageAt( 1 );
	}

	public void Init(WorldBossActivityVO vo)
	{
        leaderBoardPanel.SetData(vo);
		historyPanel.CreateHistoryList(vo.history);
	}

	public void FreshLeaderBoards(WorldBossActivityVO vo)
	{
        leaderBoardPanel.SetRankList(vo.rank_list, vo.self_rank_info);
        leaderBoardPanel.SetChest(vo.self_reward_info);
	}

	public void UpdateHistory()
	{
		historyPanel.UpdateHistory();
	}

    private bool bFold = false;
    /// <summary>
    /// iTween calls this by name on this object. After a fold ends, the chest effects turn off.
    /// </summary>
    private void OnTweenComplete()
    {
        if (bFold)
        {
            leaderBoardPanel.CloseChestEffect();
        }
    }

    private void OnTweenStart()
    {
        // Called when a tween starts. When unfolding, the chest effects turn on right away.
        if (!bFold)
        {
            leaderBoardPanel.OpenChestEffect();
        }
    }

	public void OnFold()
	{
		// Folded moves the tab panel to y 312, shrinks the background height from 412 to 100,
		// turns the arrow to 0 degrees and moves it to y -175. Unfolded returns to y 0, height
		// 412, 180 degrees and y -484. Each tween takes 0.75 seconds.
		bFold = !bFold;
		float angle = bFold ? 0 : 180;

        arrow.transform.localRotation = Quaternion.Euler(0f, 0f, angle);
		
		Hashtable pHash = new Hashtable();
		pHash.Add( iT.MoveTo.position, new Vector3( 0, bFold ? 312 : 0, 0 ) );
		pHash.Add( iT.MoveTo.islocal, true );
		pHash.Add( iT.MoveTo.time, 0.75f );

        pHash.Add(iT.MoveTo.onstart, "OnTweenStart");
        pHash.Add(iT.MoveTo.onstarttarget, gameObject);
        pHash.Add(iT.MoveTo.oncomplete, "OnTweenComplete");
		pHash.Add( iT.MoveTo.oncompletetarget, gameObject );
		iTween.MoveTo( tapPanel.gameObject, pHash ); 

		Hashtable pHash1 = new Hashtable();
		pHash1.Add( iT.ScaleTo.scale, new Vector3( 304f, bFold ? 100 : 412, 1) );
		pHash1.Add( iT.ScaleTo.islocal, true );
		pHash1.Add( iT.ScaleTo.time, 0.75f );
		iTween.ScaleTo( bg.gameObject, pHash1 );

		Hashtable pHash2 = new Hashtable();
        pHash2.Add(iT.MoveTo.position, new Vector3(150, bFold ? -175 : -1 * (150 + 334), -5));
		pHash2.Add( iT.MoveTo.islocal, true );
		pHash2.Add( iT.MoveTo.time, 0.75f );
		iTween.MoveTo( arrow.gameObject, pHash2 );
	}
}

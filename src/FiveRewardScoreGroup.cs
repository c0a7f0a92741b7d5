/*
 * Shows reward thresholds as treasure markers along a segmented progress bar. InitData sets each
 * marker's threshold, label, sprites and click subscription, then opens reached markers and sets
 * the bar; UpdateData repeats only the opening and bar steps. Marker clicks are relayed through
 * OpenDetailsHandler with the stored reward list.
 */
using UnityEngine;
using System.Collections.Generic;
public class FiveRewardScoreGroup:MonoBehaviour {
	
	public UISlider progressBar;
	public FiveRewardScore[] rewardScores;
	public UILabel lblScore;

	public delegate void OpenDetails(List<PrizeItem> prizeItemList,long index);
	public OpenDetails OpenDetailsHandler;
	
	private List<PrizeItem> prizeItemList;
	//分段长度
	private List<int> progressCent=new List<int>{0,115,311,514};
	/// <summary>
	/// These lengths sum to 514, and progressCent holds their running starts, so a segment's fill
	/// is start/514 plus length/514 times progress within it.
	/// </summary>
	private List<int> progressSplitCent =new List<int>{115,196,203};
	public int progressLen=514;
	public FiveRewardScoreGroup ()
	{
	}
	
	public void InitData(List<PrizeItem> rewards,long score,bool isRealm){
		long curr=score;
		prizeItemList=rewards;
		long total=long.Parse(rewards[0].score);
		int closed = 0;
		for(int i=0; i<rewardScores.Length; i++){
			FiveRewardScore rewardScore = rewardScores[i];
			string sscore=rewards[i].score;
			rewardScore.index=long.Parse(sscore);
			rewardScore.OpenDetailsHandler+=HandleOpenDetailsHandler;
			rewardScore.UpdateTexStatus(false);
			rewardScore.lblScore.text=sscore;
			rewardScore.texClose.spriteName="treasure2";
			if(isRealm){
				rewardScore.texOpen.spriteName="treasure1";
				rewardScore.lblScore.text=PrivetorUtilities.Utils.NumSimlify2(long.Parse(sscore));
			}else{
				rewardScore.texOpen.spriteName="treasure3";
			}
			
			// closed and curr come from the last threshold matched in loop order: curr is the
			// score above it, and closed is the count of markers up to it.
			if(score>=long.Parse(sscore)){
				closed=i+1;
				rewardScore.UpdateTexStatus(true);
				curr=score-long.Parse(sscore);
			}
		}
		// Three or more reached markers fill the bar.
		if(closed>2){
			progressBar.sliderValue=1;
		}else{
			if(closed>0){
				total=long.Parse(rewards[closed].score)-long.Parse(rewards[closed-1].score);
			}
			// With thresholds 100 and 200 and a score of 150: closed is 1, curr 50 and total 100,
			// so the value is (115+196*0.5)/514 ≈ 0.414.
			progressBar.sliderValue=(progressCent[closed]*1.0f)/progressLen+(progressSplitCent[closed]*1.0f)/progressLen*(curr*1.0f/total);
		}
	}

	public void UpdateData(List<PrizeItem> rewards,long score){
		long curr=score;
		prizeItemList=rewards;
		long total=long.Parse(rewards[0].score);
		int closed = 0;
		for(int i=0; i<rewards.Count; i++){
			FiveRewardScore rewardScore = rewardScores[i];
			string sscore=rewards[i].score;

			if(score>=long.Parse(sscore)){
				closed=i+1;
				rewardScore.UpdateTexStatus(true);
				// Parses with long, as InitData does.
				curr=score-long.Parse(sscore);
			}
		}
		if(closed>2){
			progressBar.sliderValue=1;
		}else{
			if(closed>0){
				total=long.Parse(rewards[closed].score)-long.Parse(rewards[closed-1].score);
			}
			progressBar.sliderValue=(progressCent[closed]*1.0f)/progressLen+(progressSplitCent[closed]*1.0f)/progressLen*(curr*1.0f/total);
		}
	}
	
	private void HandleOpenDetailsHandler (object sender, System.EventArgs e)
	{
		FiveRewardScore rewardScore = sender as FiveRewardScore;
		OpenDetailsHandler(this.prizeItemList,rewardScore.index);
	}
}

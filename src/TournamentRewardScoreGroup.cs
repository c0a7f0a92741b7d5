/*
 * Shows tournament progress toward score milestones: marks each reached milestone open and places
 * the progress bar within the segment between the last reached and the next threshold. A click on
 * a marker comes back as its threshold and is passed to OpenDetailsHandler.
 */
using System.Collections.Generic;
using UnityEngine;
using PrivetorUtilities;

public class TournamentRewardScoreGroup : MonoBehaviour {

    public delegate void OpenDetails(int index);
    public OpenDetails OpenDetailsHandler;

    public UISlider progressBar;    
    public TournamentRewardScore[] rewardScores; 
    public UILabel lblScore;

    private List<int> progressCent = new List<int>() {0, 115, 311, 514};
    private List<int> progressSplitCent = new List<int>() {115, 196, 203};
    public int progressLen = 514;  

    public void UpdateData(TournamentResponse vo) {
        long score = vo.tournament.self.might_change;
        long realScore = score;        
        int needScore = vo.tournament.progress_prize[0].need_point;        
        int idx = 0;

        for (int i =0 ;i < rewardScores.Length; i++) {
            TournamentRewardScore item = rewardScores[i];
            int needPoint = vo.tournament.progress_prize[i].need_point;
            item.index = needPoint;
            // Removing before adding keeps one subscription per marker when UpdateData runs again.
            item.OpenDetailsHandler -= this.HandleOpenDetailsHandler;
            item.OpenDetailsHandler += this.HandleOpenDetailsHandler;
            item.UpdateTexStatus(false);
            item.lblScore.text = needPoint.ToString();
            // With ascending thresholds, idx ends one past the last reached marker and realScore
            // holds the points beyond it.
            if(score >= needPoint) {
                idx = i + 1;
                item.UpdateTexStatus(true);
                realScore = score - needPoint;
            }
        }
                                
        if(idx > 2) {
            this.progressBar.sliderValue = 1;
        }else {
            if(idx > 0)
                needScore = vo.tournament.progress_prize[idx].need_point - vo.tournament.progress_prize[idx-1].need_point;
            // Bar segments are 115, 196 and 203 long out of 514; thresholds 100, 300, 600 and a
            // score of 200 give idx 1, realScore 100, needScore 200 and 115/514 + 196/514 * 0.5 ≈
            // 0.41.
            this.progressBar.sliderValue = progressCent[idx] * 1.0f / progressLen + progressSplitCent[idx] * 1.0f / progressLen * (realScore * 1.0f / needScore);
        }

        this.lblScore.text = DI18n.T("dialogs.tourmentreward.score") + " " + Utils.FormattedNumber(score);
    }

    private void HandleOpenDetailsHandler(object sender, ListItem.ItemEventArgs e) 
    {
        int needScore = int.Parse(e.body.ToString());
        this.OpenDetailsHandler (needScore);
    }
    
}

/*
 * Shows one sanctuary revive job as a list row: troop icon and name, level text and stars, revived
 * quantity, a progress bar with time left, and cancel and speed-up buttons. Binding a job through
 * SanctuaryTrainingvoVO or UpdateTrainingContent rebuilds the whole row, and hides the timing
 * widgets while the job's start time (run_at minus duration) is still in the future. SetRemainTime
 * then refreshes progress and time left on each call, and shows those widgets again once the job
 * has started. Cancel and SpeedUp raise their events with the bound job.
 */
using System;
using System.Collections.Generic;
using PrivetorUtilities;
using PureMVC.Patterns;
using UnityEngine;

public class SanctuaryTrainingListItem : DListItem 
{

    public UILabel level;
    public UILabel troopsCount;
    public UILabel speedLabel;
    public UILabel cancellabel;
    public UIButtonMessage cancelMessage;
    public UIImageButton cancelButton;
    public UIImageButton speedButton;
    public UISlider progressBar;
    public UILabel trainTime;
    public TroopLevelStar troopLevelStar;
    /// <summary>
    /// The bound job. Assigning this field directly skips UpdateTrainingContent, so the labels keep
    /// showing the previous job until the row is rebound.
    /// </summary>
    public job.Job sanctuaryTrainingvo;
    public event EventHandler<ListItem.ItemEventArgs> cancelHandler;
    public event EventHandler<ListItem.ItemEventArgs> speedUpHandler;
    public event EventHandler<ListItem.ItemEventArgs> OpenQueueHandler;

    protected override void Awake()
    {
        base.Awake();
        speedLabel.text = DI18n.T("common.speedup");
        cancellabel.text = DI18n.T("common.cancel");
    }

    void Start()
    {

    }

    public void SetRemainTime()
    {
        // Before a job is bound there is nothing to refresh, so this call does nothing.
        if (sanctuaryTrainingvo == null)
            return;
        // Progress is treated as a percentage and scaled to the slider's 0 to 1 range; for
        // example, 25 becomes 0.25.
        float progressValue = (float) RustJob.Progress (sanctuaryTrainingvo);
        progressBar.sliderValue = progressValue / 100;
        trainTime.text = DI18n.T("common.timeleft")+":"+ RustJob.FormattedRemainningTime(sanctuaryTrainingvo);
        // A job queued to start later has its bar, time left and speed-up hidden by
        // UpdateTrainingContent; they are shown here once ticking begins.
        if (!progressBar.gameObject.activeSelf) 
        {
            progressBar.gameObject.SetActive (true);
            speedButton.gameObject.SetActive (true);
            trainTime.gameObject.SetActive (true);
        }
        // In the last minute the cancel button is disabled and the cancelMessage object shown in
        // its place; UpdateTrainingContent switches them back when the row is bound again.
        if (RustJob.IsLastOneMin (sanctuaryTrainingvo)) 
        {
            cancelMessage.gameObject.SetActive (true);
            cancelButton.isEnabled = false;
        }

    }

    /// <summary>
    /// Setting this property stores the job and redraws every part of the row.
    /// </summary>
    public job.Job SanctuaryTrainingvoVO
    {
        get
        {
            return this.sanctuaryTrainingvo;
        }
        set
        {
            this.sanctuaryTrainingvo = value;
            UpdateTrainingContent (this.sanctuaryTrainingvo);
		}
	}

    public void UpdateTrainingContent(job.Job vo)
    {
        // The job is stored again here so that calling this method directly, without the property,
        // still keeps the field in step.
        sanctuaryTrainingvo = vo;
        title.gameObject.SetActive (true);
        troopLevelStar.gameObject.SetActive (true);
        troopsCount.gameObject.SetActive (true);
        level.gameObject.SetActive (true);
        // These lines undo the last-minute state that SetRemainTime may have left from an earlier
        // job.
        cancelMessage.gameObject.SetActive (false);
        cancelButton.gameObject.SetActive (true);
        cancelButton.isEnabled = true;
        image.spriteName = sanctuaryTrainingvo.revive_job.job_troop.troop .ToLower();
        image.gameObject.SetActive (true);
        title.text = DI18n.T ("troops." + sanctuaryTrainingvo.revive_job.job_troop.troop .ToLower()+".name");
        // The start time is run_at minus duration, and progress is the elapsed time as a
        // percentage of duration. For example, run_at 1000, duration 400 and server time 700 give
        // a start of 600, elapsed 100, progress 25 and a slider value of 0.25.
        float progressValue = (float) ((ApplicationVO.CurrentServerTime - (sanctuaryTrainingvo.run_at - sanctuaryTrainingvo.duration)) * 100 )/ (float) vo.duration;
        TroopUpgradeProxy troopUpgradeProxy = ApplicationFacade.Instance.RetrieveProxy("TroopUpgradeProxy") as TroopUpgradeProxy;
        int troopLevel = troopUpgradeProxy.GetTroopLevelInfoByTroopType(sanctuaryTrainingvo.revive_job.job_troop.troop);
        // Level 0 shows no level text at all; any other level shows a space, the abbreviation and
        // the number.
        level.text = troopLevel == 0 ? string.Empty : " " + DI18n.T("common.level-abbreviation") + troopLevel.ToString();
        level.color = NGUITools.ParseColor(TroopConstants.ColorByLv(troopLevel), 0);
        TroopConstants.AlignText(new List<UILabel> { title, level }, 1, 0, 0);
        trainTime.text = DI18n.T("common.timeleft")+":"+ RustJob.FormattedRemainningTime(sanctuaryTrainingvo);
        this.troopLevelStar.SetStarCount(TroopConstants.LevelToStar(troopLevel));
        this.troopsCount.text = DI18n.T("sanctuary.revive.button")+": "+ Utils.FormattedNumber(sanctuaryTrainingvo.revive_job.job_troop.qty);
        // A job that has started (start at or before server time) gets its progress bar, speed-up
        // button and time left. A job that has not started has them hidden until SetRemainTime
        // reveals them.
        if (sanctuaryTrainingvo.run_at - sanctuaryTrainingvo.duration <= ApplicationVO.CurrentServerTime) {
			progressBar.gameObject.SetActive (true);
			speedButton.gameObject.SetActive (true);
			trainTime.gameObject.SetActive (true);
			progressBar.sliderValue = progressValue / 100;
		} else {
			trainTime.gameObject.SetActive(false);
			progressBar.gameObject.SetActive (false);
			speedButton.gameObject.SetActive (false);
		}
    }

    void Cancel()
    {
		// Both handlers receive the bound job and the value 1 in the event args.
		cancelHandler(this, new ListItem.ItemEventArgs(sanctuaryTrainingvo, 1));
    }

    void SpeedUp()
    {
		speedUpHandler(this, new ListItem.ItemEventArgs(sanctuaryTrainingvo, 1));
    }
}

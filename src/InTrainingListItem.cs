/*
 * Displays one training job (JobVO) as a row of a list in a troop training dialog. UpdateContent
 * picks one of two layouts: the troop layout for ordinary queues, or an item-production layout
 * when the queue is "dummy_items". SetAddQueueTrainingItem turns the row into an "open another
 * queue" prompt instead. SetProgress later refreshes the bar and time text, reading the
 * _bTroopSavingMode flag that the layout methods set, so UpdateContent should run first. Cancel,
 * SpeedUp and OpenQueue raise the public events with the row's Data.
 */
using System;
using System.Collections.Generic;
using PrivetorUtilities;
using UnityEngine;

public class InTrainingListItem : DListItem {
	public new static string TypeName = "InTrainingListItem";
	
	public UILabel level;
	public UILabel troopsCount;
	public UILabel tip;
	public UILabel trainTime;
	public UILabel speedLabel;
	public UILabel cancellabel;
	
	public UIImageButton cancelButton;
	public UIImageButton speedButton;
	public UIImageButton openQueueButton;
	
	public UISlider progressBar;
	public UITimer timer;
	public TroopLevelStar troopLevelStar;
	public UILabel lblItemName;
	public UILabel openQueueLabel;
	public UISprite iconOpenQueue;
	/// <summary>
	/// True while the row shows a "dummy_items" job; SetProgress uses it to choose the prefix of
	/// the remaining-time label.
	/// </summary>
	bool _bTroopSavingMode = false;

	public override string Type {
		get {
			return TypeName;
		}
	}
	
	public JobVO vo {
		get {
			return (JobVO)Data;
		}
	}
	
	public event EventHandler<ItemEventArgs> cancelHandler;
	public event EventHandler<ItemEventArgs> speedUpHandler;
	public event EventHandler<ItemEventArgs> OpenQueueHandler;

	protected override void Awake () {
		base.Awake();
		
		speedLabel.text = DI18n.T("common.speedup");
		cancellabel.text = DI18n.T("common.cancel");
		tip.text = DI18n.T("dialogs.intraining.tip");
	}
	
	// Use this for initialization
	void Start () {
		
	}

	/// <summary>
	/// Builds the troop layout: name, level and stars from TroopUpgradeProxy, and either the
	/// running state (progress bar, remaining time, speed-up) or the waiting state (duration timer,
	/// tip, optional open-queue button).
	/// </summary>
	void UpdateTrainingContent()
	{
		_bTroopSavingMode = false;
		title.gameObject.SetActive(true);
		troopLevelStar.gameObject.SetActive(true);
		troopsCount.gameObject.SetActive(true);
		level.gameObject.SetActive(true);
		lblItemName.gameObject.SetActive(false);
		cancelButton.gameObject.SetActive(true);
		
		image.spriteName = vo.unit_type.ToLower();
		image.gameObject.SetActive(true);
		title.text = DI18n.T("troops." + vo.unit_type.ToLower() + ".name");
		
		TroopUpgradeProxy troopProxy = ApplicationFacade.Instance.RetrieveProxy("TroopUpgradeProxy") as TroopUpgradeProxy;
		int levelValue = troopProxy.GetTroopLevelInfoByTroopType(vo.unit_type);
		// Level 0 shows no level text; for example, level 3 gives a space, the localized
		// abbreviation, then "3".
		level.text = levelValue == 0 ? string.Empty : " " + DI18n.T("common.level-abbreviation") + levelValue.ToString();
		level.color = NGUITools.ParseColor(TroopConstants.ColorByLv(levelValue), 0);

		List<UILabel> alignLabels = new List<UILabel>{title, level};
		TroopConstants.AlignText(alignLabels, 1);
		
		troopLevelStar.SetStarCount(TroopConstants.LevelToStar(levelValue));
		
		troopsCount.text = DI18n.T("common.train") +": "+ Utils.FormattedNumber(vo.quantity);
		if (vo.IsRunning()) {
			progressBar.gameObject.SetActive(true);
			trainTime.gameObject.SetActive(true);
			speedButton.gameObject.SetActive(true);
			openQueueButton.gameObject.SetActive(false);
			iconOpenQueue.gameObject.SetActive(false);
			
			timer.gameObject.SetActive(false);
			tip.gameObject.SetActive(false);
			
			// Progress is divided by 100 to fit the slider's 0..1 range, so 45 becomes 0.45.
			progressBar.sliderValue = vo.Progress()/100.0f;
			
			trainTime.text = DI18n.T("common.training") + ": " +vo.FormattedRemainningTime();
		}else{
			progressBar.gameObject.SetActive(false);
			trainTime.gameObject.SetActive(false);
			speedButton.gameObject.SetActive(false);
			
			iconOpenQueue.gameObject.SetActive(false);
			SetOpenQueueButton();
			timer.gameObject.SetActive(true);
			tip.gameObject.SetActive(true);
			
			// A job that has not started yet shows its full duration instead of a remaining time.
			timer.Time = vo.duration;
		}
	}
	/// <summary>
	/// Sets the open queue button.
	/// </summary>
	private void SetOpenQueueButton()
	{
		RubymineProxy proxy = ApplicationFacade.Instance.RetrieveProxy("RubymineProxy") as RubymineProxy;
		// The button appears only when all four hold: not a new server, not an Es server, the ruby
		// mine is not at max, and the job is in the "units" queue.
		if (!ApplicationVO.IsNewServer() && !ApplicationVO.IsEsServer() && !proxy.IsRubyMineMax() &&vo.queue=="units"){
			openQueueButton.gameObject.SetActive(true);
		}else{
			openQueueButton.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Builds the item-production layout: the sprite and name come from the job itself, there is no
	/// cancel button, and the row always shows progress and speed-up.
	/// </summary>
	void UpdateDummyEventContent(){
		_bTroopSavingMode = true;
		title.gameObject.SetActive(false);
		troopLevelStar.gameObject.SetActive(false);
		troopsCount.gameObject.SetActive(false);
		level.gameObject.SetActive(false);
		lblItemName.gameObject.SetActive(true);
		
		string spriteName = string.Empty;
		string NameKey = string.Empty;
		long level_value = 0;
		bool resToGo = vo.GetDummyItemInfo(ref spriteName, ref level_value,ref NameKey);
		
		image.spriteName = spriteName;
		lblItemName.text = NameKey;
		
		progressBar.gameObject.SetActive(true);
		trainTime.gameObject.SetActive(true);
		cancelButton.gameObject.SetActive(false);
		speedButton.gameObject.SetActive(true);
		openQueueButton.gameObject.SetActive(false);		
		timer.gameObject.SetActive(false);
		tip.gameObject.SetActive(false);
		progressBar.sliderValue = vo.Progress()/100.0f;
	}
	
	public override void UpdateContent()
	{

		// Ordinary rows are not clickable as a whole; only the add-queue layout turns this message
		// back on.
		this.line.GetComponent<UIButtonMessage>().enabled = false;
		// Hides what SetAddQueueTrainingItem may have turned on earlier for this row.
		openQueueLabel.gameObject.SetActive(false);
		iconOpenQueue.gameObject.SetActive(false);
		if (vo.queue != "dummy_items") {	
			UpdateTrainingContent();
		}else{	
			UpdateDummyEventContent();
		}
	}
	/// <summary>
	/// Closes the "troopDialog" dialog and starts guidance toward building a Garrison in the city
	/// or island view.
	/// </summary>
	private void GotoMoreQueueOnClick()
	{
		DialogsProxy dialogProx = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
		dialogProx.CloseDialogByID("troopDialog");
		GuidanceTaskMeditor.Instance.SetSlotFlag();
		GuidanceTaskMeditor.Instance.SetGuidanceTaskInfo("CityAndIsland", "Garrison", "build", false);
		GuidanceTaskMeditor.Instance.BuildingOrUpdateOfIslandAndCity("Garrison", "build");
	}
	
	/// <summary>
	/// Hides every job element and shows only the open-queue label and icon, with the whole row
	/// clickable.
	/// </summary>
	public void SetAddQueueTrainingItem()
	{
		title.gameObject.SetActive(false);
		troopLevelStar.gameObject.SetActive(false);		
		troopsCount.gameObject.SetActive(false);		
		level.gameObject.SetActive(false);		
		lblItemName.gameObject.SetActive(false);
		
		progressBar.gameObject.SetActive(false);
		trainTime.gameObject.SetActive(false);
		cancelButton.gameObject.SetActive(false);
		speedButton.gameObject.SetActive(false);
		timer.gameObject.SetActive(false);
		tip.gameObject.SetActive(false);
		openQueueButton.gameObject.SetActive(false);
		image.gameObject.SetActive(false);
		
		openQueueLabel.gameObject.SetActive(true);
		this.line.GetComponent<UIButtonMessage>().enabled = true;
		iconOpenQueue.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Replaces the row's data with the newer job state and refreshes the bar and remaining time
	/// without rebuilding the layout.
	/// </summary>
	public void SetProgress(JobVO vo) {
		this.Data = vo;
		
		progressBar.sliderValue = vo.Progress()/100.0f;
		if(_bTroopSavingMode){
			trainTime.text = DI18n.T("dummyevent.button-produce")+": " + vo.FormattedRemainningTime();
		}else{
			trainTime.text = DI18n.T("common.training")+": " + vo.FormattedRemainningTime();
		}
		
		// A hidden bar means the row was drawn in the waiting state, so it switches to the running
		// state once progress updates arrive.
		if (!progressBar.gameObject.activeSelf) {
			progressBar.gameObject.SetActive(true);
			trainTime.gameObject.SetActive(true);
			speedButton.gameObject.SetActive(true);
			openQueueButton.gameObject.SetActive(false);
			
			timer.gameObject.SetActive(false);
			tip.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Each of these three raises its event with the row's current Data and a count of 1.
	/// </summary>
	private new void Cancel() {
		cancelHandler(this, new ItemEventArgs(Data, 1));
	}
	private void SpeedUp() {
		speedUpHandler(this, new ItemEventArgs(Data, 1));
	}
	private void OpenQueue() {
		OpenQueueHandler(this, new ItemEventArgs(Data, 1));
	}
}

/*
 * Shows one job's progress bar, remaining time and instant-finish cost, and raises events when the
 * player chooses instant finish or the bar reaches full. RefreshJob is the main entry point. It
 * either sets the slider directly, or calls ShowHightLight, which tweens the slider foreground
 * with iTween. iTween calls back OnTweenStart, OnTweenUpdate and OnTweenComplete by name on this
 * game object, and those callbacks share rawX and finalX. The full-bar close check runs at the end
 * of both paths.
 */
using System.Collections;
using System;
using PrivetorUtilities;
using UnityEngine;

public class JobSpeedupDialog : MonoBehaviour {
	public UISprite instantGemIco;
	public UISprite gemIco;
	public UILabel lblGemNum;
	public UILabel lblGem;
	public UISlicedSprite bg0;
	public UISlicedSprite fbg;
	public UISlicedSprite highLightFbg;
	public GameObject fbg0;
	public bool isJobComplete = false;
	public TableView tableView;
	public ShopListItem itemTemplate;
	public UILabel lblInstantBtn;
	public UIImageButton btnInstant;
	public UILabel lblInstantRuby;
	ArrayList contents;
	public event EventHandler CloseDialogHandler;
	public event EventHandler<SpeedUpEventArgs> OnInstantHandler;
	public bool isTweenComplete = true;
	private UISlider jobProgressSlider;
	private UILabel jobRemainningTime;
	/// <summary>
	/// Foreground width when the tween starts and the width it will end at. OnTweenUpdate uses both
	/// to fade the highlight in.
	/// </summary>
	private float rawX, finalX;
	private long jobId;
	private int remainingTime;
	private int rubys;

	void Awake(){
		if (Application.isPlaying) {
			isTweenComplete = true;
			JobProgressSlider = gameObject.GetComponentInChildren<UISlider>();
			// Needs a child path JobDetails/JobProgress/ProgressTime with a UILabel, or Awake
			// throws.
			JobRemainningTime = gameObject.transform.Find("JobDetails").Find("JobProgress").Find("ProgressTime").GetComponent<UILabel>();
			bg0.gameObject.SetActive(false);
			fbg0.gameObject.SetActive(false);
			highLightFbg.alpha = 0;
		}
	}
	
	public class SpeedUpEventArgs:EventArgs{
		public long jobId;
		public int remainingTime;
		public int rubys;
		
		public SpeedUpEventArgs (long jobId,int remainingTime,int rubys){
			this.jobId = jobId;
			this.remainingTime = remainingTime;
			this.rubys = rubys;
		}
	}

	// Use this for initialization
	void Start () {
		lblGem.text = DI18n.T ("common.speedup-gem") + ": ";
		lblInstantBtn.text = DI18n.T ("common.instantfinish");
		Vector3 pos = gemIco.transform.localPosition;
		// Places the gem icon just after the rendered width of the label, so it follows translated
		// text of any length.
		pos.x = lblGem.transform.localPosition.x + Utils.GetUILabelScreenWidth(lblGem);
		gemIco.transform.localPosition = pos;
		pos = lblGemNum.transform.localPosition;
		// Puts the gem count right after the icon's width, with a 3-unit gap.
		pos.x = gemIco.transform.localPosition.x + gemIco.transform.localScale.x + 3;
		lblGemNum.transform.localPosition = pos;
	}

	public UISlider JobProgressSlider {
		get {
			return jobProgressSlider;
		}
		set {
			jobProgressSlider = value;
		}
	}

	public UILabel JobRemainningTime {
		get {
			return jobRemainningTime;
		}
		set {
			jobRemainningTime = value;
		}
	}

	private void ShowHightLight (float input) {
		rawX = JobProgressSlider.foreground.localScale.x;
		// The target width is the full bar width times the clamped fraction. For example,
		// fullSize.x 200 and input 0.6 give finalX 120.
		finalX = JobProgressSlider.fullSize.x * Mathf.Clamp01(input);
		Hashtable args = new Hashtable ();
		args.Add ("x", finalX);
		args.Add ("time", 0.5);
		args.Add ("easetype", iTween.EaseType.linear);
		args.Add ("onstart", "OnTweenStart");
		args.Add ("onstarttarget", gameObject);
		args.Add ("onupdate", "OnTweenUpdate");
		args.Add ("onupdatetarget", gameObject);
		args.Add ("oncomplete", "OnTweenComplete");
		args.Add ("oncompletetarget", gameObject);
		// The unclamped input is passed to OnTweenComplete, which writes it to sliderValue.
		args.Add ("oncompleteparams", input);
		iTween.ScaleTo (JobProgressSlider.foreground.gameObject, args);
	}

	void OnTweenStart () {
		isTweenComplete = false;
		bg0.gameObject.SetActive (true);
		fbg0.gameObject.SetActive (true);
		highLightFbg.gameObject.SetActive (true);
	}

	void OnTweenUpdate () {
		Vector3 newscale = JobProgressSlider.foreground.transform.localScale;
		Vector3 pos = fbg0.transform.localPosition;
		// Keeps fbg0 30 units behind the growing foreground's right edge.
		pos.x = newscale.x - 30;
		fbg0.transform.localPosition = pos;
		highLightFbg.transform.localScale = newscale;
		// Alpha rises linearly with width. For example, rawX 80, finalX 120 and a current width of
		// 100 give 0.5. The equality guard avoids dividing by zero when the width does not change.
		highLightFbg.alpha = (finalX == rawX) ? 1f : 1 * ((newscale.x - rawX) / (finalX - rawX));
	}

	void OnTweenComplete (float input) {
		JobProgressSlider.sliderValue = input;
		bg0.gameObject.SetActive (false);
		fbg0.gameObject.SetActive (false);
		highLightFbg.alpha = 0;
		isTweenComplete = true;
		if (isJobComplete || IsJobBarFull()) {
			// CloseDialogHandler is invoked without a null check, so a subscriber must be attached
			// before a full bar or a completed job can occur.
			CloseDialogHandler(this, EventArgs.Empty);
		}
	}
	
	public float GetJobBarValue(){
		return jobProgressSlider.sliderValue;
	}
	
	public bool IsJobBarFull (){
		// Only a value equal to 1 within float.Epsilon counts as full.
		return Mathf.Abs(jobProgressSlider.sliderValue - 1f) <= float.Epsilon;
	}

	public void OnInstant(){
		// Sends the values cached by the last non-null RefreshJob.
		OnInstantHandler(this,new SpeedUpEventArgs(jobId,remainingTime,rubys));
	}

	public void RefreshJob(JobVO job, bool isHighLight=false){
		if(job != null){
			this.jobId = job.id;
			this.remainingTime = job.RemainingTime();
			this.rubys = CityProxy.GetInstance().GetInstantTimeRubies(this.remainingTime);
			lblInstantRuby.text = rubys.ToString();
			JobRemainningTime.text = job.DisplayName(CityProxy.GetInstance().City) + " " + job.FormattedRemainningTime();
			// Progress() is divided by 100 to give a 0–1 slider fraction.
			float progress = job.Progress() / 100f;

			if (isHighLight) {
				// On this path the slider value and close check are deferred until
				// OnTweenComplete.
				ShowHightLight (progress);
			} else {
				jobProgressSlider.sliderValue =  progress;
				if(IsJobBarFull()){
					CloseDialogHandler(this, EventArgs.Empty);
				}
			}

			UpdateSpeedUpButton(job);
		}else{
			JobRemainningTime.text = string.Empty;
			// A null job leaves a sliver of the bar showing rather than an empty bar.
			JobProgressSlider.sliderValue =  0.01f;
		}
	}
	
	public void UpdateSpeedUpButton(JobVO job){
		// Jobs in the "avamarch" queue hide every instant-finish control.
		if (job.queue == "avamarch")
		{
			instantGemIco.gameObject.SetActive(false);
			lblInstantRuby.gameObject.SetActive(false);
			lblInstantBtn.gameObject.SetActive(false);
			btnInstant.gameObject.SetActive(false);
			return;
		}
		if (job.IsFreeJob())
		{
			// The gem icon's active state acts as the mode flag, so the switch runs only when
			// coming from the paid mode. The else branch below mirrors this in the other
			// direction.
			if (instantGemIco.gameObject.activeInHierarchy)
			{
				instantGemIco.gameObject.SetActive(false);
				lblInstantRuby.gameObject.SetActive(false);
				lblInstantBtn.text = DI18n.T("common.freespeedup");
				if (btnInstant.normalSprite != "button_cyan_normal")
				{
					btnInstant.normalSprite = "button_cyan_normal";
					btnInstant.hoverSprite = "button_cyan_normal";
					btnInstant.pressedSprite = "button_cyan_down";
					// Cycles the active state so the button's enable handling runs again with the
					// new sprite names.
					btnInstant.gameObject.SetActive(false);
					btnInstant.gameObject.SetActive(true);
				}
			}
		}
		else if (!instantGemIco.gameObject.activeInHierarchy)
		{
			instantGemIco.gameObject.SetActive(true);
			lblInstantRuby.gameObject.SetActive(true);
			lblInstantBtn.text = DI18n.T("common.instantfinish");
			if (btnInstant.normalSprite != "button_green_normal")
			{
				btnInstant.normalSprite = "button_green_normal";
				btnInstant.hoverSprite = "button_green_normal";
				btnInstant.pressedSprite = "button_green_down";
				btnInstant.gameObject.SetActive(false);
				btnInstant.gameObject.SetActive(true);
			}
		}
	}
	
	public void initMarchDialog(){
		// Hides the instant-button row and shifts the list and background up 80 to take its place.
		btnInstant.transform.parent.gameObject.SetActive(false);
		Vector3 pos = tableView.transform.localPosition;
		pos.y += 80;
		tableView.transform.localPosition = pos;
		
		pos = transform.FindChild("bg").localPosition;
		pos.y += 80;
		transform.FindChild("bg").localPosition = pos;
		
		Vector3 scale = transform.FindChild("bg").localScale;
		scale.y = 416;
		transform.FindChild("bg").localScale = scale;
		
		Vector4 clipRange = tableView.getClipRange();
		// With y at minus half of w, the clip region's top edge stays where the enlarged
		// background begins.
		clipRange.y = -205;
		clipRange.w = 410;
		tableView.resetClipRange(clipRange);
		
		BoxCollider collider1 = collider as BoxCollider;
		Vector3 size = collider1.size;
		size.y = 526;
		collider1.size = size;
		
		Vector3 center = collider1.center;
		// Center at minus half the 526 height keeps the collider's top edge at the dialog origin.
		center.y = -263;
		collider1.center = center;
	}
}

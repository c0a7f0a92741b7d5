/*
 * One research row of the list. UpdateContent fills its icon, name, level and description, and
 * shows the lock image when the next level's instant requirements are not met. SetProgress
 * switches the row to a progress view with a bar, remaining time and speed-up button, and
 * ResetNormal switches it back. Awake wires the speed-up button so a click calls SpeedUp, which
 * raises speedUpHandler with the last job from SetProgress.
 */
using System;
using UnityEngine;


public class ResearchListItem : DListItem
{
	public static string TypeName = "ResearchListItem";
	
	public int level;
	
	public bool inProgress = false;
	
	public UIImageButton speedButton;
	public UISlider progressBar;
	public UILabel progressTime;
	public UILabel speedLabel;
	
	public UILabel levelLabel;
	
	public LoadTexture lockImage;
	
	private JobVO jobVO;
	
	public event EventHandler<ListItem.ItemEventArgs> speedUpHandler;
	
	public override string Type{
		get{
			return TypeName;
		}
	}
	
	override protected void Awake()
	{
		base.Awake();
		lockImage.gameObject.SetActive(false);
		UIButtonMessage btn = speedButton.gameObject.AddComponent<UIButtonMessage>();
		btn.target = this.gameObject;
		btn.functionName = "SpeedUp";
		btn.trigger = UIButtonMessage.Trigger.OnClick;
		
		progressBar.gameObject.SetActive(false);
		speedButton.gameObject.SetActive(false);
		
		speedLabel.text = PrivetorUtilities.DI18n.T("common.speedup");
		
	}
	
	private void Start(){}
	
	public override void UpdateContent()
	{
		image.spriteName = vo.type.ToLower();
		title.text = PrivetorUtilities.DI18n.T("research."+vo.type.ToLower()+".name");
		// The label uses the level set by the owning list, while the lock check below reads the
		// player's level directly.
		if(level>0){
			levelLabel.text = PrivetorUtilities.DI18n.T("common.level") + " " + level;
		}else{
			levelLabel.text = string.Empty;
		}
		
		if (ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.NEW_DESCRIPTION_STRING))
		{
			description.text = PrivetorUtilities.DI18n.T("research.classic." + vo.type.ToLower() + ".description");
		}
		else
		{
			description.text = PrivetorUtilities.DI18n.T("research." + vo.type.ToLower() + ".description");
		}
		TextAlignCenter();
	
	
		if(PlayerProxy.Instance.PlayerVO.GetResearchLevel(vo.type) < vo.max_level){
			RequirementsVO requirementVO = vo.levels[PlayerProxy.Instance.PlayerVO.GetResearchLevel(vo.type)+1];
			lockImage.gameObject.SetActive(!PlayerProxy.Instance.CheckInstantResearchRequirement(requirementVO));
		}
		else
		{
			lockImage.gameObject.SetActive(false);
		}
	}
	
	public new ResearchManifestVO vo
	{
		// Casts the base item's vo to research data.
		get{ return (ResearchManifestVO)base.vo;}
	}
	
	public void SetProgress(JobVO vo)
	{
		jobVO = vo;
		progressBar.gameObject.SetActive(true);
		progressTime.gameObject.SetActive(true);
		
		speedButton.gameObject.SetActive(true);
		
		// Progress is divided by 100 for the slider, e.g. 40 becomes 0.4.
		progressBar.sliderValue = vo.Progress()/100f;
		arrow.gameObject.SetActive(false);
		description.gameObject.SetActive(false);
		progressTime.text = vo.FormattedRemainningTime();
		inProgress = true;
		
		// With at most one unit left, the row returns to normal right away and inProgress ends up
		// false.
		if(vo.RemainingTime() <= 1){
			ResetNormal();
		}
	}
	
	public void ResetNormal()
	{
		progressBar.gameObject.SetActive(false);
		progressTime.gameObject.SetActive(false);
		speedButton.gameObject.SetActive(false);
		description.gameObject.SetActive(true);
		// Clearing the flag lets the list pass clicks on this row again.
		inProgress = false;
	}
	
	private void SpeedUp()
	{
		speedUpHandler(this, new ListItem.ItemEventArgs(jobVO, 1));
	}
	
}

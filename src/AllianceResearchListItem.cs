/*
 * Shows one alliance research as a list row. It displays the icon, level and description, and a
 * lock image when the alliance fails the next level's instant research requirement. While a
 * research job runs, SetProgress switches the row to a progress bar and remaining time, and
 * ResetNormal switches it back. SpeedUp raises speedUpHandler with the job stored by SetProgress.
 */
using System;
using PrivetorUtilities;
using UnityEngine;

public class AllianceResearchListItem : DListItem
{
	public static string TypeName = "AllianceResearchListItem";
	
	public int level;
	
	public bool inProgress;
	
	public UISlider progressBar;
	
	public UILabel progressTime;
	
	public UILabel levelLabel;
	
	public LoadTexture lockImage;
	
	public UISprite timespr;
	
	private JobVO jobVO;

	public event EventHandler<ListItem.ItemEventArgs> speedUpHandler;

	public override string Type
	{
		get
		{
			return AllianceResearchListItem.TypeName;
		}
	}

	/// <summary>
	/// Rows start with the arrow hidden, the lock shown and the progress bar hidden until
	/// UpdateContent or SetProgress changes them.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		if (this.arrow != null)
		{
			this.arrow.gameObject.SetActive(false);
		}
		this.lockImage.gameObject.SetActive(true);
		this.progressBar.gameObject.SetActive(false);
	}

	private void Start()
	{
	}

	public override void UpdateContent()
	{
		this.image.spriteName = this.vo.type.ToLower();
		if (this.level > 0)
		{
			this.levelLabel.text = "common.level".T() + " " + this.level;
		}
		else
		{
			this.levelLabel.text = string.Empty;
		}
		// The feature flag picks the "research.classic." key prefix over "research.".
		if (ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.NEW_DESCRIPTION_STRING))
		{
			this.description.text = ("research.classic." + this.vo.type.ToLower() + ".description").T();
		}
		else
		{
			this.description.text = ("research." + this.vo.type.ToLower() + ".description").T();
		}
		this.TextAlignCenter();
		// The lock changes only when an alliance base instance exists. Otherwise it keeps its
		// earlier state, shown by default from Awake.
		if (AllianceBaseProxy.Instance.AllianceBaseInstanceVO != null)
		{
			if (AllianceBaseProxy.Instance.GetAllianceResearchlevel(this.vo.type) + 1 <= this.vo.max_level)
			{
				RequirementsVO req = this.vo.levels[AllianceBaseProxy.Instance.GetAllianceResearchlevel(this.vo.type) + 1];
				bool active = AllianceBaseProxy.Instance.CheckAllianceInstantResearchRequirement(req);
				// The lock shows exactly when the alliance fails the next level's instant
				// requirement; at max level it is hidden.
				this.lockImage.gameObject.SetActive(!active);
				if (!AllianceBaseProxy.Instance.CheckAllianceInstantResearchRequirement(req))
				{
					this.description.gameObject.SetActive(true);
				}
			}
			else
			{
				this.lockImage.gameObject.SetActive(false);
			}
		}
		// Fixed positions are set after TextAlignCenter, so they win over whatever it placed.
		this.description.transform.localPosition = new Vector3(175f, -36f, -2f);
		this.title.transform.localPosition = new Vector3(176f, -11f, -2f);
	}

	public void SetProgress(JobVO vo)
	{
		this.jobVO = vo;
		this.progressBar.gameObject.SetActive(true);
		this.progressTime.gameObject.SetActive(true);
		// Progress() is divided by 100 before it goes to the slider.
		this.progressBar.sliderValue = vo.Progress() / 100f;
		this.arrow.gameObject.SetActive(false);
		this.description.gameObject.SetActive(false);
		this.timespr.gameObject.SetActive(true);
		this.levelLabel.gameObject.SetActive(true);
		this.progressTime.text = vo.FormattedRemainningTime();
		this.inProgress = true;
		// A job with one second or less left switches the row straight back to normal. ResetNormal
		// clears inProgress again.
		if (vo.RemainingTime() <= 1)
		{
			this.ResetNormal();
		}
	}

	public void ResetNormal()
	{
		this.progressBar.gameObject.SetActive(false);
		this.progressTime.gameObject.SetActive(false);
		this.timespr.gameObject.SetActive(false);
		this.description.gameObject.SetActive(true);
		this.inProgress = false;
	}

	private void SpeedUp()
	{
		// Passes the job from the last SetProgress call, which is null if SetProgress never ran.
		this.speedUpHandler(this, new ListItem.ItemEventArgs(this.jobVO, 1));
	}

	public AllianceResearchManifestVO vo
	{
		get
		{
			// A hard cast, so row data of any other type throws here.
			return (AllianceResearchManifestVO)this.rowData;
		}
	}
}

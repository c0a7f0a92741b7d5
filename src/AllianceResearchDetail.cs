/*
 * Shows one alliance research in detail. UpdateContent fills the title, current level, a localized
 * description whose placeholders come from the research's CSV row, the icon and the next level's
 * requirements table. It then calls SetState, which decides whether the research button, timer and
 * tips are shown or enabled. State comes from AllianceBaseProxy (levels, running jobs, base
 * instance) and PlayerProxy (role and requirement checks). Research and InstantResearch raise
 * events carrying the current manifest entry.
 */
using System;
using System.Collections.Generic;
using PrivetorUtilities;
using UnityEngine;

public class AllianceResearchDetail : BasicUIPage
{
	public class ResearchEventArgs : EventArgs
	{
		public AllianceResearchManifestVO vo;
		public ResearchEventArgs(AllianceResearchManifestVO obj)
		{
			this.vo = obj;
		}
	}
	
	public LoadTexture researchIcon;
	
	public UIImageButton researchButton;
	
	public UIDraggablePanel dragablePanel;
	
	public UILabel title;
	
	public UILabel description;
	
	public UILabel tip;
	public UILabel onlyResourcesTip;
	
	public UILabel researchLabel;
	
	public UILabel levelLabel;
	
	public UITimer timer;
	
	public GameObject reqTable;
	
	private AllianceResearchManifestVO vo;
	
	/// <summary>
	/// Vertical offset for the cloned requirements table inside the draggable panel.
	/// </summary>
	private float orignY = -369f;

	public PlayerVO playerVO;

	public CityDetail cityDetail;
	
	public GameObject exp;
	
	public UILabel expCount;
	
	public event EventHandler<AllianceResearchDetail.ResearchEventArgs> researchHandler;
	
	public event EventHandler<AllianceResearchDetail.ResearchEventArgs> instantResearchHandler;

	private void Awake()
	{
		// Setup runs only in play mode.
		if (!UnityEngine.Application.isPlaying)
		{
			return;
		}
		base.Awake();
		// The field is replaced by a clone, and all later calls use the clone placed under the
		// draggable panel.
		this.reqTable = (UnityEngine.Object.Instantiate(this.reqTable) as GameObject);
		this.reqTable.transform.parent = this.dragablePanel.transform;
		this.reqTable.transform.localPosition = new Vector3(23f, this.orignY, 0f);
		this.researchLabel.text = "common.research".T();
		this.tip.text = "common.requirements-not-met".T();
		this.onlyResourcesTip.text = "common.resources-not-met".T();
	}

	private void Research()
	{
		this.researchHandler(this, new AllianceResearchDetail.ResearchEventArgs(this.vo));
	}

	private void InstantResearch()
	{
		this.instantResearchHandler(this, new AllianceResearchDetail.ResearchEventArgs(this.vo));
	}

	public void UpdateContent(AllianceResearchManifestVO v = null)
	{
		// Only the "overlord" and "lord" roles keep the button enabled. SetState never re-enables
		// it, so this choice holds for the whole update.
		this.researchButton.GetComponent<UIImageButton>().isEnabled = true;
		if (PlayerProxy.Instance.PlayerVO.alliance_role != "overlord" && PlayerProxy.Instance.PlayerVO.alliance_role != "lord")
		{
			this.researchButton.GetComponent<UIImageButton>().isEnabled = false;
		}
		// Calling with no argument refreshes the entry already shown; with none ever set, nothing
		// is drawn.
		if (v != null)
		{
			this.vo = v;
		}
		if (this.vo == null)
		{
			return;
		}
		this.title.text = ("allianceresearch." + this.vo.type.ToLower() + ".name").T();
		int allianceResearchlevel = AllianceBaseProxy.Instance.GetReseachLv(this.vo.type);
		if (allianceResearchlevel > 0)
		{
			this.levelLabel.text = "common.level".T() + " " + allianceResearchlevel;
		}
		else
		{
			this.levelLabel.text = string.Empty;
		}
		// The CSV row is looked up by type together with the level this call returns.
		int lv = AllianceBaseProxy.Instance.GetMaxResearchLv(this.vo.type, this.vo.max_level);
		CSV_Research_List item = AllianceBaseProxy.Instance.FormInfo.allianceResearchInfo.GetItem<CSV_Research_List>(new string[]
		{
			this.vo.type,
			lv.ToString()
		});
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		// Placeholder keys are "<name>_level" and "<name>_value", plus "<name>_target" for troops.
		// An unknown or null category leaves the dictionary empty.
		string category = item.category;
		if (category != null)
		{
			if (category == "resource")
			{
				dictionary = new Dictionary<string, object>();
				dictionary.Add(item.name.ToLower() + "_level", item.level);
				dictionary.Add(item.name.ToLower() + "_value", item.value.ToString());
			}
			else if (category == "dragon")
			{
				dictionary = new Dictionary<string, object>();
				dictionary.Add(item.name.ToLower() + "_level", item.level);
				dictionary.Add(item.name.ToLower() + "_value", item.value.ToString());
			}
			else if (category == "troop")
			{
				dictionary = new Dictionary<string, object>();
				dictionary.Add(item.name.ToLower() + "_level", item.level);
				string targetNames = string.Empty;
				// Localized troop names are joined with commas and no spaces, such as "A,B".
				foreach (string target in item.target)
				{
					if (!string.IsNullOrEmpty(targetNames))
					{
						targetNames += ",";
					}
					targetNames += ("troops." + target.ToLower() + ".name").T();
				}
				dictionary.Add(item.name.ToLower() + "_target", targetNames);
				// The first non-zero stat wins, checked in the order melee, ranged, life, defense,
				// speed, range.
				float effectValue = 0f;
				if (item.melee != 0f)
				{
					effectValue = item.melee;
				}
				else if (item.ranged != 0f)
				{
					effectValue = item.ranged;
				}
				else if (item.life != 0f)
				{
					effectValue = item.life;
				}
				else if (item.defense != 0f)
				{
					effectValue = item.defense;
				}
				else if (item.speed != 0f)
				{
					effectValue = item.speed;
				}
				else if (item.range != 0f)
				{
					effectValue = item.range;
				}
				// Values below 1 are scaled by 100 and values of 1 or more are shown as is. For
				// example, 0.15 becomes 15, while 5 stays 5.
				effectValue = ((effectValue >= 1f) ? effectValue : (effectValue * 100f));
				dictionary.Add(item.name.ToLower() + "_value", effectValue.ToString());
			}
			else if (category == "ava")
			{
				dictionary = new Dictionary<string, object>();
				dictionary.Add(item.name.ToLower() + "_level", item.level);
				// Here value is checked before the stats, range is not checked, and the result is
				// always multiplied by 100. For example, 0.1 becomes 10.
				float effectValue = 0f;
				if (item.value != 0f)
				{
					effectValue = item.value;
				}
				else if (item.melee != 0f)
				{
					effectValue = item.melee;
				}
				else if (item.ranged != 0f)
				{
					effectValue = item.ranged;
				}
				else if (item.life != 0f)
				{
					effectValue = item.life;
				}
				else if (item.defense != 0f)
				{
					effectValue = item.defense;
				}
				else if (item.speed != 0f)
				{
					effectValue = item.speed;
				}
				dictionary.Add(item.name.ToLower() + "_value", (effectValue * 100f).ToString());
			}
		}
		this.description.text = ("allianceresearch." + item.name.ToLower() + ".description").T(dictionary);
		this.researchIcon.spriteName = "alliancebase_" + this.vo.type.ToLower();
		// The requirements table is filled only while a next level exists; at max level SetState
		// hides it.
		if (AllianceBaseProxy.Instance.GetAllianceResearchlevel(this.vo.type) + 1 <= this.vo.max_level)
		{
			this.reqTable.GetComponent<RequirementsTable>().SetData(this.vo.levels[AllianceBaseProxy.Instance.GetAllianceResearchlevel(this.vo.type) + 1], AllianceBaseProxy.Instance.AllianceBaseInstanceVO, false);
		}
		// Because of the order of the && terms, shouldInstantPanelEnable, which indexes the next
		// level, runs only when the current level is below max.
		this.exp.SetActive(ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.SEPARATE_POWER_FROM_PLAYER_LEVEL) && AllianceBaseProxy.Instance.GetAllianceResearchlevel(this.vo.type) < this.vo.max_level && this.shouldInstantPanelEnable());
		if (AllianceBaseProxy.Instance.GetAllianceResearchlevel(this.vo.type) + 1 <= this.vo.max_level)
		{
			// Shows the next level's time divided by 60, plus 1. For example, 300 gives "+6".
			this.expCount.text = "+" + (this.vo.levels[AllianceBaseProxy.Instance.GetAllianceResearchlevel(this.vo.type) + 1].time / 60 + 1).ToString();
		}
		this.exp.gameObject.SetActive(false);
		this.SetState();
		// The scroll bounds are recomputed after the text and table change size.
		base.GetComponent<ScrollView>().UpdateBounds();
	}

	private void SetState()
	{
		// Keeps the last job in the list, or null when there are no research jobs.
		JobVO currentVO = new JobVO();
		foreach (JobVO researchJob in AllianceBaseProxy.Instance.GetResearchJobs())
		{
			currentVO = researchJob;
		}
		if (AllianceBaseProxy.Instance.GetResearchJobs().Count == 0)
		{
			currentVO = null;
		}
		// Defaults for each pass: the requirements table is shown and the resources tip hidden.
		this.reqTable.SetActive(true);
		this.onlyResourcesTip.gameObject.SetActive(false);
		if (AllianceBaseProxy.Instance.GetAllianceResearchlevel(this.vo.type) < this.vo.max_level)
		{
			// When this research is the running job, the button, timer and tip are all hidden.
			if (currentVO != null && currentVO.research_type == this.vo.type)
			{
				this.researchButton.gameObject.SetActive(false);
				this.timer.gameObject.SetActive(false);
				this.tip.gameObject.SetActive(false);
			}
			else if (AllianceBaseProxy.Instance.AllianceBaseInstanceVO != null)
			{
				if (!AllianceBaseProxy.Instance.CheckAllianceInstantResearchRequirement(this.vo.levels[AllianceBaseProxy.Instance.GetAllianceResearchlevel(this.vo.type) + 1]))
				{
					this.researchButton.gameObject.SetActive(false);
					this.timer.gameObject.SetActive(false);
					this.tip.gameObject.SetActive(true);
					this.tip.text = "common.requirements-not-met".T();
				}
				else
				{
					// When the instant requirement passes but this check fails, the resources tip
					// is shown and the button disabled, but the button stays visible.
					if (!AllianceBaseProxy.Instance.checkAllianceRequirement(this.vo.levels[AllianceBaseProxy.Instance.GetAllianceResearchlevel(this.vo.type) + 1]))
					{
						this.onlyResourcesTip.gameObject.SetActive(true);
						this.researchButton.GetComponent<UIImageButton>().isEnabled = false;
					}
					// While another research is running, the button is disabled and the timer
					// hidden.
					if (currentVO != null)
					{
						this.researchButton.GetComponent<UIImageButton>().isEnabled = false;
						this.timer.gameObject.SetActive(false);
					}
					else
					{
						this.researchButton.gameObject.SetActive(true);
						this.timer.gameObject.SetActive(true);
						// The timer shows the next level's duration.
						this.timer.Time = this.vo.levels[AllianceBaseProxy.Instance.GetAllianceResearchlevel(this.vo.type) + 1].time;
					}
					this.tip.gameObject.SetActive(false);
				}
			}
			else if (!PlayerProxy.Instance.CheckInstantResearchRequirement(this.vo.levels[AllianceBaseProxy.Instance.GetAllianceResearchlevel(this.vo.type) + 1]))
			{
				this.researchButton.gameObject.SetActive(false);
				this.timer.gameObject.SetActive(false);
				this.tip.gameObject.SetActive(true);
				this.tip.text = "common.requirements-not-met".T();
			}
			else
			{
				// In the player branch a failed check only shows the resources tip, and a running
				// job hides the button rather than disabling it.
				if (!PlayerProxy.Instance.checkRequirement(this.vo.levels[AllianceBaseProxy.Instance.GetAllianceResearchlevel(this.vo.type) + 1]))
				{
					this.onlyResourcesTip.gameObject.SetActive(true);
				}
				if (currentVO != null)
				{
					this.researchButton.gameObject.SetActive(false);
					this.timer.gameObject.SetActive(false);
				}
				else
				{
					this.researchButton.gameObject.SetActive(true);
					this.timer.gameObject.SetActive(true);
					this.timer.Time = this.vo.levels[AllianceBaseProxy.Instance.GetAllianceResearchlevel(this.vo.type) + 1].time;
				}
				this.tip.gameObject.SetActive(false);
			}
		}
		else
		{
			// At max level only the max-level tip remains; the button, timer and requirements
			// table are hidden.
			this.researchButton.gameObject.SetActive(false);
			this.timer.gameObject.SetActive(false);
			this.tip.gameObject.SetActive(true);
			this.tip.text = "common.research-max-level-tip".T();
			this.reqTable.SetActive(false);
		}
	}

	private bool shouldInstantPanelEnable()
	{
		// Checks the player's instant research requirement for the next level; at max level the
		// index is past the last level.
		return PlayerProxy.Instance.CheckInstantResearchRequirement(this.vo.levels[AllianceBaseProxy.Instance.GetAllianceResearchlevel(this.vo.type) + 1]);
	}

	private int rubyNeededForInstant()
	{
		// Reads the ruby cost of the next level as an int.
		int num = AllianceBaseProxy.Instance.GetAllianceResearchlevel(this.vo.type) + 1;
		RequirementsVO requirementsVO = this.vo.levels[num];
		return Convert.ToInt32(requirementsVO.ruby);
	}
}

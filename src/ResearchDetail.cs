/*
 * Shows the detail page for one research. UpdateContent stores the research and fills its name,
 * level, description, icon and the requirements of the next level, then SetState decides which of
 * the research button, timer, tips and instant panel are visible. Every lookup of next-level data
 * indexes levels at the player's current level plus one, so it is only made while that level is
 * below max_level. Research and InstantResearch raise their events with the stored research.
 */
using UnityEngine;
using System;

public class ResearchDetail : BasicUIPage
{
	
	public LoadTexture researchIcon;
	public UIImageButton researchButton;
	
	public GameObject instantResearchPanel;
	public UIImageButton instantResearchButton;
	public UILabel instantResearchLabel;
	public UILabel instantResearchButtonLabel;
	
	public UIDraggablePanel dragablePanel;
	public UILabel title;
	public UILabel description;
	public UILabel tip;
	public UILabel onlyResourcesTip;
	
	public UILabel researchLabel;
	public UILabel instantLabel;
	
	public UILabel levelLabel;
	
	public UITimer timer;
	
	public GameObject reqTable;
	/// <summary>
	/// Last research passed to UpdateContent; kept so a call with no argument refreshes the same
	/// research.
	/// </summary>
	private ResearchManifestVO vo;
	public PlayerVO playerVO;
	
	public CityDetail cityDetail;
	public GameObject exp;
	public UILabel		expCount;
	
	private float orignY = -369;
	
	public event EventHandler<ResearchEventArgs> researchHandler;
	public event EventHandler<ResearchEventArgs> instantResearchHandler;
	
	public class ResearchEventArgs : EventArgs
	{
		public ResearchManifestVO vo;
		
		public ResearchEventArgs(ResearchManifestVO obj)
		{
			this.vo = obj;
		}
	}
	
	private void Awake()
	{
		if(!Application.isPlaying) return;
		
		base.Awake();
		
		// Replaces the assigned template with a clone, so every later call on reqTable acts on the
		// copy parented under the draggable panel.
		reqTable = Instantiate(reqTable) as GameObject;

		reqTable.transform.parent = dragablePanel.transform;
		reqTable.transform.localPosition = new Vector3(23, orignY);
		
		researchLabel.text = PrivetorUtilities.DI18n.T("common.research");
		tip.text = PrivetorUtilities.DI18n.T("common.requirements-not-met");
		onlyResourcesTip.text = PrivetorUtilities.DI18n.T("common.resources-not-met");

		instantResearchButtonLabel.text = PrivetorUtilities.DI18n.T("common.instantresearch");
		
		exp.transform.Find("ExpLabel").GetComponent<UILabel>().text = PrivetorUtilities.DI18n.T("common.exp");
		
	}
	
	private void Research()
	{
		researchHandler(this, new ResearchEventArgs(vo));
	}
	
	private void InstantResearch()
	{
		instantResearchHandler(this, new ResearchEventArgs(vo));
	}
	
	public void UpdateContent(ResearchManifestVO v = null)
	{
		
		if(v != null) this.vo = v;
		if(this.vo == null) return;
		title.text = PrivetorUtilities.DI18n.T("research."+vo.type.ToLower()+".name");
		int level = playerVO.GetResearchLevel(vo.type);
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
		researchIcon.spriteName = vo.type.ToLower();
		// The table shows the next level's requirements; at max level it keeps its old data, and
		// SetState hides it.
		if(playerVO.GetResearchLevel(vo.type) +1 <= vo.max_level){
			reqTable.GetComponent<RequirementsTable>().SetData(vo.levels[playerVO.GetResearchLevel(vo.type) +1], cityDetail, playerVO, false, "research");
		}
		// The && order matters: shouldInstantPanelEnable reads the next level, so it runs only
		// when the player is below max level.
		exp.SetActive(ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.SEPARATE_POWER_FROM_PLAYER_LEVEL) && playerVO.GetResearchLevel(vo.type) < vo.max_level && shouldInstantPanelEnable());
		if(playerVO.GetResearchLevel(vo.type) +1 <= vo.max_level){
			// Shows the next level's time in minutes plus one, e.g. a time of 120 gives +3.
			expCount.text = "+"+((vo.levels[playerVO.GetResearchLevel(vo.type) +1].time/60)+1).ToString();
		}
		
		SetState();
		
		GetComponent<ScrollView>().UpdateBounds();
	
	}
	
	private void SetState()
	{
		// The city's current research job, or null; it decides whether this research is running or
		// is held back by another one.
		JobVO researchJob = CityProxy.GetInstance().City.GetJob("research", true);
		reqTable.SetActive(true);
		onlyResourcesTip.gameObject.SetActive(false);
		if(playerVO.GetResearchLevel(vo.type) < vo.max_level){
			// This research is already running, so neither a start button nor a tip is shown.
			if(researchJob != null && researchJob.research_type == vo.type)
			{
				researchButton.gameObject.SetActive(false);
				timer.gameObject.SetActive(false);
				tip.gameObject.SetActive(false);
			}
			else if(!PlayerProxy.Instance.CheckInstantResearchRequirement(vo.levels[playerVO.GetResearchLevel(vo.type) +1]))
			{
				researchButton.gameObject.SetActive(false);
				timer.gameObject.SetActive(false);
				tip.gameObject.SetActive(true);
				tip.text = PrivetorUtilities.DI18n.T("common.requirements-not-met");
			}
			else
			{
				// The instant check passed but the full check failed, which the tip reports as
				// resources not being met.
				if(!PlayerProxy.Instance.checkRequirement(vo.levels[playerVO.GetResearchLevel(vo.type) +1]))
				{
					onlyResourcesTip.gameObject.SetActive(true);
				}
				if(researchJob!= null){ // the research is blocked
					researchButton.gameObject.SetActive(false);
					timer.gameObject.SetActive(false);
				}else{
					// No research job is running, so the button is shown and the timer counts the
					// next level's duration.
					researchButton.gameObject.SetActive(true);
					timer.gameObject.SetActive(true);
					timer.Time = vo.levels[playerVO.GetResearchLevel(vo.type) +1].time;
				}
				tip.gameObject.SetActive(false);
			}
	
			// In each of the three cases above, the instant panel appears when the instant
			// requirements pass, with the next level's ruby cost.
			instantResearchPanel.gameObject.SetActive(shouldInstantPanelEnable());
	        instantResearchLabel.text = string.Format("{0}", rubyNeededForInstant());
		}
		else
		{
			// At max level nothing more can be researched, so only the max-level tip stays
			// visible.
			researchButton.gameObject.SetActive(false);
			timer.gameObject.SetActive(false);
			tip.gameObject.SetActive(true);
			tip.text = PrivetorUtilities.DI18n.T("common.research-max-level-tip");
			instantResearchPanel.gameObject.SetActive(false);
			reqTable.SetActive(false);
		}
		
	}

    private bool shouldInstantPanelEnable()
    {
        return PlayerProxy.Instance.CheckInstantResearchRequirement(vo.levels[playerVO.GetResearchLevel(vo.type) + 1]);
    }
	
	  private int rubyNeededForInstant()
        {
            int level = playerVO.GetResearchLevel(vo.type) + 1;
			RequirementsVO requirementVO = vo.levels[level];
            // Ruby cost of the next level, converted to an int for the instant label.
            return Convert.ToInt32(requirementVO.ruby);
        }
}

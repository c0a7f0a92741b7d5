/*
 * Controls the quest shortcut in the main chrome, showing the first unclaimed recommended quest's
 * avatar and label or hiding the view. Notifications and clicks set view flags (map view, delay
 * over, clicked, new quest, completion checked), and each change calls UpdateUI. UpdateUI
 * recomputes visibility from those flags, guidance and player state, and then sends
 * "update_quest_ui". OnRegister needs the ChromeQuest view already attached, because it installs
 * the click handler and registers the avatar with guidance.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Hashtable = System.Collections.Hashtable;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using PureMVC.Core;
using UnityEngine;
using PrivetorUtilities;


public class ChromeQuestMediator : Mediator 
{
	public const string			NAME					= "ChromeQuestMediator";
	
	public bool m_isMapView;
	public bool m_delayOver;
	public bool m_beenClicked;
	public bool m_newQuest;
	public bool m_check_complete;
	/// <summary>
	/// A private copy of the shown quest's name, avatar, completion and objectives, compared
	/// against fresh lookups to detect changes.
	/// </summary>
	private QuestVO m_currQuest;
	
	/// <summary>
	/// The first city view after login keeps a pending new-quest tip; later city views clear it.
	/// </summary>
	public bool isFirstLogin  = true;
	
	public ChromeQuestMediator (object viewComponent = null) : base( NAME, viewComponent ) { }
	
	public override void OnRegister ()
	{
		base.OnRegister ();
		m_beenClicked = false;
		m_currQuest = FirstUnclaimedQuest();
		
		( ViewComponent as ChromeQuest ).OnQuestClickHandler = OnChromeQuestClick;
		UpdateUI();			

		GuidanceInit ();
	}

	private void GuidanceInit ()
	{
		GuidanceProxy guidanceProxy = (GuidanceProxy)Facade.RetrieveProxy("guidance");
		GameObject go = ( ViewComponent as ChromeQuest ).AvatarTexture.gameObject;
		guidanceProxy.RegisterDisplayObject (go, "ftetaskquesta"); 
	}
	
	public override IList< string > ListNotificationInterests ()
	{
		IList<string> array = base.ListNotificationInterests();
		
		array.Add ("PLAYER_UPDATED");
		array.Add ("questClaimed");
        array.Add ("showcityview");
        array.Add ("showmapview");
        array.Add ("openQuestDetails");
		array.Add ("questupdate");
        return array;
	}
	
    public override void HandleNotification (INotification notification)
    {
        base.HandleNotification (notification);
        switch (notification.Name) 
        {
            case "openQuestDetails":
			{
				Debuger.LogWarning("quest dialog open!!");
				m_beenClicked = true;
				UpdateUI();
			}
			break;
           
            case "showcityview":
			{
				m_isMapView = false;
				if (isFirstLogin)
				{
					isFirstLogin = false;
				}
				else
				{
					m_newQuest = false;
				}
				UpdateUI();
			}
            break;
            
            case "showmapview":
			{
				m_isMapView = true;
				m_newQuest = false;
				UpdateUI();
			}
            break;
            
            case "PLAYER_UPDATED":
            case "questClaimed":
			{
				QuestVO quest = FirstUnclaimedQuest();
				// A different quest, or a change in completion, replaces the copy and marks the
				// quest as new and unclicked. A copy is kept because FirstUnclaimedQuest writes
				// into the shared manifest objects.
				if (quest != null && (m_currQuest == null || quest.name != m_currQuest.name || quest.completed != m_currQuest.completed))
				{
					m_currQuest = new QuestVO();
					m_currQuest.name = quest.name;
					m_currQuest.avatar = quest.avatar;
					m_currQuest.completed = quest.completed;
					m_currQuest.objectives = quest.objectives;
					m_beenClicked = false;
					m_newQuest = true;
					m_check_complete = false;
					Debuger.LogWarning("new quest" + quest);
				}
				else if (quest != null && quest.completed)
				{
					// A completed quest that is already shown raises the new-quest tip once;
					// m_check_complete stops it from repeating on later updates.
					if (!m_check_complete)
					{
						m_newQuest = true;
						m_check_complete = true;
					}
				}
				else if (quest == null)
				{
					m_currQuest = null;
				}
				UpdateUI();
			}      
            break;
			
			case "questupdate":
				m_isMapView = false;
				UpdateUI();
			break;
        }
    }
	
	private bool OnChromeQuestClick()
    {
		GuidanceProxy guidanceProxy = (GuidanceProxy)Facade.RetrieveProxy("guidance");
		// Clicks are refused during this guidance task, and false is returned without opening the
		// dialog.
		if (guidanceProxy != null && guidanceProxy.CurrentTaskID == "misc_startRepairTroopUpgradeBuildingGuidance")
		{
			return false;
		}

        DialogsProxy dialogsProxy = (DialogsProxy) Facade.RetrieveProxy("dialogs");
        dialogsProxy.OpenDialog("quests", FirstUnclaimedQuest());

        m_beenClicked = true;
        UpdateUI();
		return true;
    }	
	
	private QuestVO FirstUnclaimedQuest()
	{
		// Walks the recommended quests in order and returns the first that is not claimed. If the
		// claimed list is null, nothing matches and null is returned.
		foreach (string questTypeID in ManifestProxy.manifestVO.recommended_quests)
		{
			if (PlayerProxy.Instance.PlayerVO.claimed_quests != null && 
			   !PlayerProxy.Instance.PlayerVO.claimed_quests.Contains(questTypeID))
			{
				QuestVO questVO = ManifestProxy.manifestVO.AllQuests[questTypeID];
				questVO.completed = 
					PlayerProxy.Instance.PlayerVO.completed_quests.Contains(questTypeID);
				
				// Builds localisation keys from the quest name; for example, "build_farm" gives
				// "quests.build-farm.title", and task_amount is passed in as a variable.
				string name = questVO.name.Replace("_","-");
				string keyPrefix = "quests." + name + ".";
				var vars = new Dictionary<string, object>();
				vars.Add("task_amount", questVO.task_amount);
				questVO.title = DI18n.T(keyPrefix + "title", vars);
				questVO.description = DI18n.T(keyPrefix + "description", vars);
				questVO.objectives = DI18n.T(keyPrefix + "objectives", vars);
				return questVO;
			}
		}
		return null;
	}
	
	private void UpdateUI()
	{
		ChromeQuest view = ViewComponent as ChromeQuest;
		
		bool visible;
		// Visibility needs a current quest, the city view, and either the delay to be over or the
		// first-time experience to be unfinished. Without the guidance task flag, the player must
		// also be below level 8 or have a "safety" boost, so a level 8 player without it hides the
		// view.
		if (ApplicationVO.isOpenGuidanceTask == true)
		{
			visible = m_currQuest != null && !m_isMapView && 
				(m_delayOver || !ApplicationVO.fte_complete);
		}
		else
		{
			visible = m_currQuest != null && !m_isMapView && 
				(m_delayOver || !ApplicationVO.fte_complete) && (PlayerProxy.Instance.PlayerVO.level < 8 || PlayerProxy.Instance.PlayerVO.boosts.ContainsKey("safety"));
		}
		
		view.gameObject.SetActive(visible);
		if (visible)
		{
			// Tips show until the quest is clicked, and they show again once it is completed; the
			// tip animation resets only for a quest that is new.
			bool showTips = !m_beenClicked || m_currQuest.completed;
			string label;
			
			view.SetAvatar(m_currQuest.avatar);
			
			if (m_currQuest.completed)
			{
				label = DI18n.T("common.claimequest");
			}
			else
			{
				label = m_currQuest.objectives;
			}
			view.SetLabel(showTips, label);
			if ( showTips && m_newQuest)  
			{
				view.ResetTips();
				m_newQuest = false;
			}
		}
	
		SendNotification("update_quest_ui");
	}
	
    private Mainchrome mainchrome
    {
        get { return (Facade as ApplicationFacade).MainContainer.mainchrome; }
    }
	
	/// <summary>
	/// Lifts the delay condition on visibility and recomputes the view at once.
	/// </summary>
	public void SetDelayOver()
	{
		m_delayOver = true;
		UpdateUI();
	}
}

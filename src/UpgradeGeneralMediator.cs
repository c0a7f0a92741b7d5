/*
 * Drives the upgrade-general page of the general dialog. This covers picking a main general,
 * picking or auto-picking fodder generals, warning before costly upgrades, sending the upgrade and
 * showing the result. On the dialog opened notification it stores the dialog and proxy. The first
 * open of the page in a session wires the page's handlers and starts the page, and hasInit guards
 * this until the dialog closes. Picks go through the shared general list page and return through
 * callbacks that refresh the expected attribute and skill gains. An upgrade may pass one or two
 * confirmations before the server call; the animation's end re-enables controls and opens the
 * detail dialog showing the old and new general.
 */
using System;
using System.Collections.Generic;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using PrivetorUtilities;
                                                     
//Upgrade General dialog Mediator
public class UpgradeGeneralMediator : Mediator
{
	public new const string NAME = "upgradeGeneralMediator";

	private GeneralDialog generalDialog;
	
	/// <summary>
	/// Set on the first page open and cleared on dialog open and close, so handlers are wired once
	/// per dialog session.
	/// </summary>
	private bool   hasInit;
	private GeneralProxy generalProxy;
	/// <summary>
	/// Copy of the main general taken before the upgrade, shown beside the upgraded one in the
	/// detail dialog.
	/// </summary>
	private GeneralVO oldGeneral;
	/// <summary>
	/// General template IDs that skip the rare-fodder warning when used as fodder and the level-20
	/// warning when they are the main general.
	/// </summary>
	private List<int> whiteListOfNoGeneralPopup = new List<int>{9,146,186,221,366,398,534,535,538,539,
		438,439,440,441,442,443,444,445};

	public UpgradeGeneralMediator() : base(NAME)
	{
	}

	public override void OnRegister()
	{
		base.OnRegister();
	}

	public override IList<string> ListNotificationInterests()
	{
		IList<string> interests = base.ListNotificationInterests();

		interests.Add( "generalDialogOpened" );
		interests.Add( "generalDialogClosed" );

		return interests;
	}

	public override void HandleNotification(INotification notification)
	{
		base.HandleNotification(notification);

		switch (notification.Name) 
		{
		case "generalDialogOpened":
			// Reset so that a fresh dialog wires the page again on its first open.
			this.hasInit = false;
			generalProxy = Facade.RetrieveProxy("GeneralProxy") as GeneralProxy;
			this.generalDialog = notification.Body as GeneralDialog;
            this.generalDialog.PageOpened += HandleGeneralDialogPageOpened;
			break;
		
		case "generalDialogClosed":
			generalProxy = null;
			this.generalDialog = null;
			this.oldGeneral = null;
			this.hasInit = false;
			break;
		}
		
	}

	private void HandleGeneralDialogPageOpened(object sender, UIPageDataContainer.PageOpenedEventArgs e)
	{
		// Only the first open of the upgrade page in a session runs Init.
		if(e.PageID == "upgradeGeneralId" && hasInit == false)
		{
			Init();
		}
	}

	/// <summary>
	/// Init this instance.
	/// </summary>
	private void Init()
	{
		this.hasInit = true;
		// Every page callback is routed back to this mediator; until Init runs, the page's buttons
		// have no handlers here.
		UpgradeGeneralPage.SelectMainGeneralHandler = this.SelectMainGeneralHandler;
		UpgradeGeneralPage.SelectSubGeneralHandler  = this.SelectSubGeneralHandler;
		UpgradeGeneralPage.AutoSelectHandler        = this.AutoSelectHandler;
		UpgradeGeneralPage.UpgradeHandler           = this.UpgradeGeneralHandler;
		UpgradeGeneralPage.UnSelectSubGeneralHandler = this.UnSelectSubGeneralHandler;
		UpgradeGeneralPage.aniScript.PlayerOverHandler = this.PlayerOverHandler;
        UpgradeGeneralPage.hasAutoSelect = this.CheckAutoSelect;
        UpgradeGeneralPage.StartUpgrade ();
	}
	                                                 
	private void SelectMainGeneralHandler()
	{
		List<GeneralVO> selectedGenerals = new List<GeneralVO>();
		if(UpgradeGeneralPage.SelectMainGeneral != null)
		{
			selectedGenerals.Add(UpgradeGeneralPage.SelectMainGeneral);
		}
		// Opens the shared general list in single-select mode with the current main general
		// preselected. The first returned general becomes the main one after the page is cleared.
		generalDialog.generalList.SetSource("upgradeGeneralId", false, delegate(List<GeneralVO> generalList) 
		{
        	if(generalList != null && generalList.Count > 0) 
			{
				UpgradeGeneralPage.ResetUI();
				UpgradeGeneralPage.AddMainGeneral(generalList[0]);
			}
		
        },null, selectedGenerals);

		generalDialog.poolList.Add("upgradeGeneralId");
		generalDialog.OpenPage("generalListId");
	}
	
	private void SelectSubGeneralHandler()
	{
		// Opens the list in multi-select mode, passing the main general and the current subs. The
		// returned list is added to the page, and the expected gains are recomputed.
		generalDialog.generalList.SetSource("upgradeGeneralId", true, delegate(List<GeneralVO> generalList) 
		{
        	if(generalList != null) 
			{
				UpgradeGeneralPage.AddSubGenerals(generalList);
				UpdateAttrAndSkill();
			}
		
        }, UpgradeGeneralPage.SelectMainGeneral, UpgradeGeneralPage.SelectSubList);

		generalDialog.poolList.Add("upgradeGeneralId");
		generalDialog.OpenPage("generalListId");
	}

	private void UnSelectSubGeneralHandler()
	{
		this.UpdateAttrAndSkill();
	}
	
	private void UpdateAttrAndSkill()
	{
		// Asks the proxy for the expected result of upgrading the main general with the selected
		// source IDs and shows it. A main general must already be selected.
		UpgradeGeneralPage.UpdateAttrAndSkill(generalProxy.GenerateUpgradeExpect(UpgradeGeneralPage.SelectMainGeneral.id,UpgradeGeneralPage.SelectSource.ToArray()));
	}

	/// <summary>
	/// True only when at least one source is selected and the first expected skill has a level-up
	/// rate of 100 or more.
	/// </summary>
	public bool CheckAutoSelect()
	{
		if(UpgradeGeneralPage.SelectSource.Count == 0)
		{
			return false;
		}

		GeneralProxy.UpgradeExpect upgradeExpect = generalProxy.GenerateUpgradeExpect(UpgradeGeneralPage.SelectMainGeneral.id,UpgradeGeneralPage.SelectSource.ToArray());
		if(upgradeExpect.skills.Count == 0)
		{
			return false;
		}

		if(upgradeExpect.skills[0].levelUpRate < 100)
		{
			return false;
		}
		return true;
	}
	                                                 
	/// <summary>
	/// Returns skills whose unlock level is at or below the general's level; for example, a level 3
	/// general keeps skills unlocking at levels 1 to 3.
	/// </summary>
	private List<GeneralVO.GeneralSkill> GetUnlockSkills(GeneralVO vo)
	{
		List<GeneralVO.GeneralSkill> unlockSkills = new List<GeneralVO.GeneralSkill>();
		foreach(GeneralVO.GeneralSkill skill in vo.skills)
		{
			if(skill.unlockLevel <= vo.level)
			{
				unlockSkills.Add(skill);
			}
		}

		return unlockSkills;
	}

	/// <summary>
	/// True if any skill is in the skill-upgrade category; such generals are never auto-picked.
	/// </summary>
	private bool IsSkillCard(List<GeneralVO.GeneralSkill> skills) 
	{
		foreach(GeneralVO.GeneralSkill skill in skills)
		{
			if(skill.template.category == GeneralConsts.SkillCategory.skillupgrade.ToString())
			{
				return true;
			}
		}
		
		return false;
	}

	private void AutoSelectHandler()
	{
		// A quality 0 candidate must be unselected, not marched, assigned, in arena or on defense,
		// not the main general, below level 2 and not a skill-upgrade card.
		List<GeneralVO> autoSelectedList = generalProxy.GetGeneralByQuality(0);
		if(autoSelectedList != null && autoSelectedList.Count > 0)
		{
			autoSelectedList = autoSelectedList.FindAll(delegate(GeneralVO general) 
			{
				return UpgradeGeneralPage.SelectSource.IndexOf(general.id) < 0 && general.is_marched == false && general.is_assigned == false && general.is_arena == false && general.is_defense == false
					&& general.id != UpgradeGeneralPage.SelectMainGeneral.id && general.level < 2
						&& IsSkillCard(general.skills) == false;
			});
		}

		// When the main general is above quality 0, quality 1 candidates are also considered,
		// filtered by the same rules.
		if (UpgradeGeneralPage.SelectMainGeneral.quality > 0) 
		{
			List<GeneralVO> autoSelectedListForLevel2 = generalProxy.GetGeneralByQuality(1);
			if(autoSelectedListForLevel2 != null && autoSelectedListForLevel2.Count > 0)
			{
				autoSelectedListForLevel2 = autoSelectedListForLevel2.FindAll(delegate(GeneralVO general) 
				{
					return UpgradeGeneralPage.SelectSource.IndexOf(general.id) < 0 && general.is_marched == false && general.is_assigned == false && general.is_arena == false && general.is_defense == false
						&& general.id != UpgradeGeneralPage.SelectMainGeneral.id && general.level < 2
							&& IsSkillCard(general.skills) == false;
				});
			}

			bool    isSucceed = false;
			// For each unlocked main skill, start from the current expected rate and add the gain
			// from each quality 1 candidate holding that skill at level 1, stopping once the rate
			// passes 99. For example, 80 plus two gains of 12 reaches 104 at the second candidate.
			if (autoSelectedListForLevel2.Count > 0) 
			{
				List<GeneralVO.GeneralSkill> mainGeneralUnlockSkills = GetUnlockSkills(UpgradeGeneralPage.SelectMainGeneral);
				List<GeneralVO> sub3Generals                         = new List<GeneralVO>();
				foreach(GeneralVO.GeneralSkill mainGeneralSkill in mainGeneralUnlockSkills)
				{
					if(isSucceed)
					{
						break;
					}

					GeneralProxy.UpgradeExpect expect = generalProxy.GenerateUpgradeExpect(UpgradeGeneralPage.SelectMainGeneral.id,UpgradeGeneralPage.SelectSource.ToArray());
					GeneralProxy.UpgradeExpect.SkillExpect skillExpect = expect.skills.Find(delegate(GeneralProxy.UpgradeExpect.SkillExpect skill) {return skill.id == mainGeneralSkill.id;});
					int tmpLvUpRate = skillExpect.levelUpRate;

					foreach(GeneralVO vo in autoSelectedListForLevel2)
					{
						if(isSucceed)
						{
							break;
						}
						
						List<GeneralVO.GeneralSkill> skillNeedAdds = GetUnlockSkills(vo);
						if(skillNeedAdds != null && skillNeedAdds.Count > 0)
						{
							foreach(GeneralVO.GeneralSkill skillItem in skillNeedAdds)
							{
								if(skillItem.id == mainGeneralSkill.id && skillItem.level == 1)
								{
									sub3Generals.Add(vo);

									tmpLvUpRate += GeneralManifestProxy.Instance.GetSkillLvUpRate(mainGeneralSkill.id, mainGeneralSkill.level, skillItem.level);
									if(tmpLvUpRate > 99)
									{
										isSucceed = true;
									}

									break;
								}
							}
						}
					}

					// Matched candidates are removed so that later skills do not count them again.
					autoSelectedListForLevel2.RemoveAll(delegate(GeneralVO general) 
					                                    {
						return sub3Generals.Contains(general);
					});
				}
				
				// Matched candidates are appended. If no skill passed the threshold, the remaining
				// quality 1 candidates are appended as well.
				if(sub3Generals.Count > 0)
				{
					autoSelectedList.AddRange(sub3Generals);
				}

				if(isSucceed == false)
				{
					autoSelectedList.AddRange(autoSelectedListForLevel2);
				}
			}
		}
		
		// An autoSelectNum of -1 means no auto pick has been recorded yet; it becomes 0 here, or
		// the picked count below, and is sent with the upgrade. With no candidates, a new server
		// gets a plain notice and others get a button that jumps to the first page.
		if (autoSelectedList != null && autoSelectedList.Count == 0) 
		{
			if(UpgradeGeneralPage.autoSelectNum == -1)
			{
				UpgradeGeneralPage.autoSelectNum = 0;
			}

			string bodyStr = DI18n.T("dialogs.general.upgradegeneral.autoselecttip");
			string title = DI18n.T("common.warning");
			ConfirmationVO confirmationVO;
			if(ApplicationVO.IsNewServer())
			{
				confirmationVO = new ConfirmationVO(bodyStr, title, true, 2u, 
			                                string.Empty, null, null, false, false, string.Empty, null, string.Empty);
			}
			else
			{
				confirmationVO = new ConfirmationVO(bodyStr, title, false, ConfirmationVO.OPEN_QUEUE_BIT, 
			                                    DI18n.T("quest.goto"), delegate() 
				{
				generalDialog.OpenPageAt(0);
				generalDialog.buttonList.SetUpgradeNoGeneral();
				}, null, true, false, string.Empty, null, string.Empty);
			}
			SendNotification("showConfirmation", confirmationVO);
			return;
		}
		int maxGetCount = autoSelectedList.Count;

		// Fills only the free slots; for example, 6 slots with 2 taken and 10 candidates picks the
		// first 4. The auto-select button is then disabled.
		int needGetCount = UpgradeGeneralPage.SLOT_COUNT - UpgradeGeneralPage.SelectSubList.Count;
		int getCount = needGetCount >= maxGetCount ? maxGetCount : needGetCount;

		if(UpgradeGeneralPage.autoSelectNum == -1)
		{
			UpgradeGeneralPage.autoSelectNum = getCount;
		}

		UpgradeGeneralPage.SelectSubList.AddRange(autoSelectedList.GetRange(0,getCount));
		UpgradeGeneralPage.AddSubGenerals(UpgradeGeneralPage.SelectSubList);
		UpgradeGeneralPage.btnAutoSelect.isEnabled = false;
		UpdateAttrAndSkill();
	}

	private void UpgradeGeneralHandler(int id, int[] source)
	{
		// Rare fodder (quality above 2 and not whitelisted) asks for confirmation unless some
		// fodder is a quality 4 general above level 20.
		if(IsUseRareGeneral(source) && !IsTwentyLevelOrangeGeneral(source)){
		ConfirmationVO confirmationVO = new ConfirmationVO(DI18n.T("activerecord.errors.messages.high_level_general")
		                                                       , DI18n.T("common.warning"), true
		                                                       , ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT
		                                                       , string.Empty, delegate
		                                                       {
					IsPopUpgradeGeneralHand(id,source);
				}, null, true, false, string.Empty, null, string.Empty);
            ApplicationFacade.Instance.PopupConfirmDialog (confirmationVO);
		}else{
			IsPopUpgradeGeneralHand(id,source);
		}
	}

	private void IsPopUpgradeGeneralHand(int id, int[] source)
	{
		GeneralProxy.UpgradeExpect upgradeExpect = generalProxy.GenerateUpgradeExpect(UpgradeGeneralPage.SelectMainGeneral.id,UpgradeGeneralPage.SelectSource.ToArray());
		// A second warning applies when a quality 4 main general would go from level 20 or below
		// to above 20, unless it is whitelisted or some fodder is a quality 4 general above level
		// 20.
		if(generalProxy.GetGeneralById(id).quality == 4 
		   && upgradeExpect.origeneral.level != upgradeExpect.dstgeneral.level)
		{
			if(upgradeExpect.origeneral.level <= 20 && upgradeExpect.dstgeneral.level > 20
			   && !IsWhiteListOfGeneralSkillCard (id) && !IsTwentyLevelOrangeGeneral (source))
			{
				//new Tips
				ConfirmationVO confirmationVO = new ConfirmationVO (DI18n.T(
					"activerecord.errors.messages.general_will_can_not_enhance"), DI18n.T ("common.warning"), true,
					ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT, string.Empty, delegate {
						UpgradeGeneral (id, source);
				}, null, true, false, string.Empty, null, string.Empty);
				ApplicationFacade.Instance.PopupConfirmDialog (confirmationVO);
				return;
			}
		}
		UpgradeGeneral(id,source);
	}
	
	private bool IsUseRareGeneral(int[] source)
	{
		for(int i = 0 ;i < source.Length ; i++){
			if(generalProxy.GetGeneralById(source[i]).quality > 2 && !IsWhiteListOfGeneralSkillCard (source[i]))
				return true;
		}
		return false;
	}
	                                                 
	/// <summary>
	/// Determines whether the general is of quality 4 and above level 20.
	/// </summary>
	private bool IsTwentyLevelOrangeGeneral(int generalID)
	{
		return generalProxy.GetGeneralById(generalID).quality == 4 &&
				generalProxy.GetGeneralById(generalID).level > 20;
	}
	
	/// <summary>
	/// Determines whether any of the source generals is of quality 4 and above level 20.
	/// </summary>
	private bool IsTwentyLevelOrangeGeneral(int[] source)
	{
		for(int i = 0 ;i < source.Length ; i++)
		{
			if(IsTwentyLevelOrangeGeneral(source[i]))
				return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Determines whether this instance is white list of general skill card the specified id_general.
	/// </summary>
	/// <returns><c>true</c> if this instance is white list of general skill card the specified id_general; otherwise, <c>false</c>.</returns>
	/// <param name="generalID">Id_general.</param>
	private bool IsWhiteListOfGeneralSkillCard(int generalID)
	{
		return whiteListOfNoGeneralPopup.Contains(generalProxy.GetGeneralById(generalID).general_template_id);
	}
	                                                 
	private void UpgradeGeneral(int id, int[] source)
	{
		// The copy is taken before the request because the callback reuses the page's main general
		// object with the returned ID.
		oldGeneral = UpgradeGeneralPage.SelectMainGeneral.Clone();
		// On success, controls lock and the animation plays; PlayerOverHandler unlocks them when
		// the animation ends.
		generalProxy.UpgradeGeneral(id, source,UpgradeGeneralPage.autoSelectNum,delegate(int generalId) 
		{
			UpgradeGeneralPage.SelectMainGeneral.id = generalId;
			EnableButtons(false);
			UpgradeGeneralPage.PlayAnimation();
			GeneralDialog.PlaySound("general_upgrade");
		});
	}

	/// <summary>
	/// Toggles the page mask (shown when locked), the back, auto-select and upgrade buttons, the
	/// dialog's tab buttons, the close button and the buy-rubies button together.
	/// </summary>
	private void EnableButtons(bool enable)
	{
		UpgradeGeneralPage.mergeMask.SetActive(!enable);
		UpgradeGeneralPage.canClick = enable;
		UpgradeGeneralPage.backButton.gameObject.SetActive(enable);
        generalDialog.buttonList.SetEnable(enable);
        generalDialog.mainDialog.HasCloseButton = enable;
        generalDialog.mainDialog.BuyRubiesButton.canClick = enable;
		UpgradeGeneralPage.btnAutoSelect.isEnabled = enable;
		UpgradeGeneralPage.btnUpgradeGeneral.isEnabled = enable;

	}

	private void PlayerOverHandler()
	{
		this.EnableButtons(true);
		UpgradeSuccess();
	}

	/// <summary>
	/// Reads the upgraded general from the proxy and opens the detail dialog in success mode with
	/// the pre-upgrade copy. It then resets the page with the upgraded general as the main one.
	/// </summary>
	private void UpgradeSuccess()
	{
		GeneralVO generalVO = generalProxy.GetGeneralById(UpgradeGeneralPage.SelectMainGeneral.id);

		this.DialogsProxy.OpenDialog("GNEERAL_DETAIL", new GeneralDetail.OpenRequest 
		                             {
                general = generalVO, oldGeneral = oldGeneral, upgradeSuccess = true   
		},false);
        
		UpgradeGeneralPage.ResetUI();
		UpgradeGeneralPage.AddMainGeneral(generalVO);
	}
	
	private DialogsProxy DialogsProxy
	{
		get
		{
			return Facade.RetrieveProxy("dialogs") as DialogsProxy;
		}
	}
	
	/// <summary>
	/// Usable only while generalDialog is set, between the opened and closed notifications.
	/// </summary>
	private UpgradeGeneralPage UpgradeGeneralPage
	{
		get
		{
			return this.generalDialog.upgradeGeneralPage;
		}
	}
}

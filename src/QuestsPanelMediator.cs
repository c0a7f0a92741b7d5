/*
 * Builds the quest list for the quests panel. Completed quests come first, then up to 15
 * uncompleted recommended quests whose prerequisites are met and that are not yet claimed. Each
 * listed quest gets localized text and reward item manifests, and the first eligible recommended
 * quest is flagged. "questCompleted" and "questClaimed" rebuild the list, and a claim tapped in
 * the component is forwarded to PlayerProxy.ClaimQuest. The player data comes from the PlayerProxy
 * singleton, and the quest and item definitions come from the manifest proxies.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using PureMVC.Interfaces;
using PrivetorUtilities;

public class QuestsPanelMediator : DialogMediator<QuestsPanel>
{
    public const string NAME = "questsPanel";
    /// <summary>
    /// The cap applies only to uncompleted recommended quests. Completed quests are all listed.
    /// </summary>
    private const int NUM_UNCLOMPLETED_QUESTS_TO_DISPLAY = 15;
    public QuestsPanel questPanel;

    public QuestsPanelMediator() : base(NAME, "quests")
    {
    }

    public override IList<string> ListNotificationInterests()
    {
        IList<string> result = base.ListNotificationInterests();

        result.Add("questCompleted");
        result.Add("questClaimed");

        return result;
    }

    public override void HandleDialogNotification(INotification notification)
    {
        base.HandleDialogNotification(notification);

        switch (notification.Name)
        {
            case "questCompleted":
                UpdatePanel();
                break;

            case "questClaimed":
                // Expects a QuestVO body whose reward text goes into the toaster. The panel is
                // rebuilt first, and the summary page opens afterwards.
                QuestVO vo = notification.Body as QuestVO;
                UpdatePanel();
                ToasterProxy.ShowMessage(DI18n.T("toaster.questclaimed") + "\n" + vo.GetRewardString(), "toaster_i", false);
                DialogContentComponent.OpenPage("questsSummary");
                break;
        }
    }

    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);

        DialogContentComponent.ClaimQuest += OnClaimQuest;
        DialogContentComponent.PageOpened += HandleDialogContentComponentPageOpened;
        
        UpdatePanel();

        RegisterGuidanceObjects();

        // Exposes the component publicly once the dialog is built.
        questPanel = DialogContentComponent;

        // Optional QuestVO request data opens that quest's details page straight away.
        QuestVO smashedEggVO = request.Data as QuestVO;
        if (smashedEggVO != null)
            DialogContentComponent.OpenQuestDetails(smashedEggVO);
    }

    private void HandleDialogContentComponentPageOpened(object sender, UIPageDataContainer.PageOpenedEventArgs e)
    {
        // "openQuestDetails" is sent only when the details page opens for the recommended quest.
        if (e.PageID == "questDetails" && DialogContentComponent.QuestDetails.Quest.IsRecommended)
        {
            SendNotification("openQuestDetails");
        }
    }

    private void RegisterGuidanceObjects()
    {
        // Registers three guidance targets: the recommended quest's claim button, the MainDialog
        // close button and the details sub-description label.
        GameObject claimRecommendedQuestButton = DialogContentComponent.QuestsSummary.RecommendedQuestItem.ClaimButton.gameObject;
        RegisterGuidanceDisplayObject(claimRecommendedQuestButton, "claimRecommendedQuestButton");

        GameObject closeButton = ((MainDialog) Dialog).CloseButton;
        RegisterGuidanceDisplayObject(closeButton, "questsPanelCloseButton");

        RegisterGuidanceDisplayObject(DialogContentComponent.QuestDetails.SubDescriptionLabel.gameObject, "questsDetailSubdesc");
    }

    private void UpdatePanel()
    {
        // Fill up the max number of quests
        ManifestVO manifest = ManifestProxy.manifestVO;
        var quests = new List<QuestVO>();
        IDictionary<string, QuestVO> allQuests = manifest.AllQuests;

        // Quest IDs that are missing from the manifest are skipped. The completed flag is set on
        // the shared manifest QuestVO.
        foreach (string questID in CompletedQuests)
        {
            if (allQuests.ContainsKey(questID))
            {
                QuestVO questVO = allQuests[questID];
                questVO.completed = true;
                quests.Add(questVO);
            }
        }

        string[] recommendedQuests = manifest.recommended_quests;
        string recommendedQuestName = null;
        // i walks the recommended list, while numUnclomplitedQuests counts only the quests added.
        // The loop ends at 15 added or at the end of the list. For example, with [a, b, c] where a
        // is claimed, b is completed and c is open, b becomes the recommended quest (it was
        // already added as completed) and c is added.
        for (int numUnclomplitedQuests = 0, i = 0; i < recommendedQuests.Length && numUnclomplitedQuests < NUM_UNCLOMPLETED_QUESTS_TO_DISPLAY; i++)
        {
            string questID = recommendedQuests[i];
            if (!allQuests.ContainsKey(questID)) continue;

            QuestVO questVO = allQuests [questID];
            if (!CheckIfQuestPrereqsMet(questVO)) continue;
            if (Player.claimed_quests.Contains(questID)) continue;
            if (recommendedQuestName == null)
                recommendedQuestName = questID;
            if (!CompletedQuestsContainID(questID))
            {
                numUnclomplitedQuests++;
                quests.Add(questVO);
            }
        }

        // Add Prerequisite and reward info
        foreach (QuestVO q in quests)
        {
            // Exactly one quest, the first eligible recommended one, is flagged. It can be a
            // completed quest.
            q.IsRecommended = q.name == recommendedQuestName;

            // Underscores become hyphens in the localization keys. For example, "kill_ten" gives
            // "quests.kill-ten.title", with task_amount passed as a parameter.
            string questName = q.name.Replace("_", "-");
            string langRootName = "quests." + questName + ".";
            var dict = new Dictionary<string, object> { {"task_amount", q.task_amount} };
            q.title = DI18n.T(langRootName + "title", dict);
            q.description = DI18n.T(langRootName + "description", dict);
            q.objectives = DI18n.T(langRootName + "objectives", dict);
            q.howto = DI18n.T(langRootName + "howto", dict);

            // Keyed by ItemManifestVO instance, with the value being the reward count.
            var rewardItemManifests = new Dictionary<ItemManifestVO, int>();
            IList<string> reward_items = q.reward_items;
            if (reward_items != null)
            {
                foreach (string reward_item in reward_items)
                {
                    // A reward item name not found in protoItemsByName throws; the error is logged
                    // and that item is skipped.
                    try
                    {
                        ItemManifestVO itemManifestVO = ItemsManifestProxy.itemsManifestVO.protoItemsByName[reward_item];
                        rewardItemManifests.Add(itemManifestVO, 1);
                    }
                    catch (System.Exception)
                    {
                        Debuger.LogError("QuestsPanelMediator::UpdatePanel() - Cannot get ItemManifest - Type: " + reward_item);
                    }
                }
            }

            var reward = q.reward;
            if (reward != null)
            {
                foreach (var r in reward)
                {
                    int num = r.Value;
                    // Rewards with a count below 1 are skipped. The key is used as both the type
                    // and the icon of a new manifest.
                    if (num < 1) continue;
                    string guiName = r.Key;
                    ItemManifestVO itemManifestVO = new ItemManifestVO();
                    itemManifestVO.type = guiName;
                    itemManifestVO.icon = guiName;
                    rewardItemManifests.Add(itemManifestVO, num);
                }
            }

            var reward_armors = q.reward_armor;
			if (reward_armors != null)
			{
				foreach (var r in reward_armors)
				{
					ItemManifestVO itemManifestVO = new ItemManifestVO();
					itemManifestVO.type = "dragonSetArmor";
					// The key is parsed as a set armor ID, so a non-numeric key throws. The value
					// chooses the piece whose icon is used. Any other value leaves the icon unset
					// but still adds the item.
					SetArmorConfig config = dragonProxy.GetSetArmorByID(int.Parse(r.Key));
					if (config != null)
					{
						switch (r.Value)
						{
						case "helmet":
							itemManifestVO.icon = config.helmet.icon;
							break;
						case "body":
							itemManifestVO.icon = config.body.icon;
							break;
						case "tail":
							itemManifestVO.icon = config.tail.icon;
							break;
						case "claw":
							itemManifestVO.icon = config.claw.icon;
							break;
						}
						// For example, the value "helmet" with the config name "x" gives
						// "setarmors.name.helmet.x".
						itemManifestVO.name = "setarmors.name." + r.Value + "." + config.name;
						rewardItemManifests.Add(itemManifestVO, 1);
					}
				}
			}

            q.rewardItemManifests = rewardItemManifests;
        };
        DialogContentComponent.SetData(quests, recommendedQuestName);
    }

    /// <summary>
    /// Looked up from the facade on every access.
    /// </summary>
    protected DragonProxy dragonProxy
    {
        get { return Facade.RetrieveProxy("DragonProxy") as DragonProxy; }
    }

    /// <summary>
    /// A prerequisite counts as met if it is either completed or claimed. A quest with null prereqs
    /// always passes.
    /// </summary>
    protected bool CheckIfQuestPrereqsMet(QuestVO quest)
    {
        if (quest.prereqs != null)
            foreach (string prereq in quest.prereqs)
                if (!CompletedQuestsContainID(prereq) && !ClaimedQuestsContainID( prereq ) )
                {
                    return false;
                }
        return true;
    }

	private void OnClaimQuest(object sender, QuestSelectedEventArgs args)
    {
		PlayerProxy.ClaimQuest(args.Quest);
	}

    protected PlayerProxy PlayerProxy
    {
        get { return Facade.RetrieveProxy("PlayerProxy") as PlayerProxy; }
	}

    protected PlayerVO Player
    {
        // The global:: qualifier is needed because the property named PlayerProxy would otherwise
        // hide the type.
        get { return global::PlayerProxy.Instance.PlayerVO; }
    }

    protected List<string> CompletedQuests
    {
        get { return Player.completed_quests; }
    }

    protected bool CompletedQuestsContainID(string questName)
    {
        return CompletedQuests.Contains(questName);
    }

    protected List<string> ClaimedQuests
    {
        get { return Player.claimed_quests; }
    }

    protected bool ClaimedQuestsContainID(string questName)
    {
        return ClaimedQuests.Contains(questName);
    }

    protected ToasterProxy ToasterProxy
    {
        get { return Facade.RetrieveProxy("toaster") as ToasterProxy; }
    }
}

/*
 * Drives the research dialog. When the dialog is created, it fills the research list and detail
 * panels from the manifest and the current player, and hooks the panels' speed-up, start and
 * instant-research events to handlers here. It also shows the progress of any running research
 * job. Next it either registers the guidance objects, when no research job exists, or opens the
 * research type that GuidanceTaskMeditor asked for. Job, resource and city notifications then
 * refresh the panels. OnRegister must have fetched the city and dialog proxies before the dialog
 * is created, since those handlers use them.
 */
using PureMVC.Interfaces;
using UnityEngine;
using System;
using System.Collections.Generic;
using PrivetorUtilities;

public class ResearchDialogMediator : DialogMediator<ResearchDialog>
{
    public new const string NAME = "researchDialogMediator";
    private CityProxy cityProxy;
    private DialogsProxy dialogProxy;
    private ResearchDialog researchDialog;
    public ResearchDialogMediator() : base(NAME, "researchDialog")
    {
    }

    /// <summary>
    /// An `as` cast, so this is null when the request data is not a BuildingVO; the guidance check
    /// relies on it.
    /// </summary>
    public BuildingVO Building { get { return DialogOpeningRequestVO.Data as BuildingVO; } }

    public override void OnRegister()
    {
        base.OnRegister();
        cityProxy = Facade.RetrieveProxy("cityProxy") as CityProxy;
        dialogProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
    }

    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);
        // The list is built from the static manifest and the player held now; later CITY_UPDATED
        // notifications rebuild it the same way.
        DialogContentComponent.researchSwapPanel.GetComponent<ResearchSwapPanel>().researchList.GetComponent<ResearchList>().CreateContent(ManifestProxy.manifestVO, PlayerProxy.Instance.PlayerVO);
        // These subscriptions are added each time a dialog is created, so each panel event reaches
        // the handlers below.
        DialogContentComponent.researchSwapPanel.GetComponent<ResearchSwapPanel>().researchList.GetComponent<ResearchList>().speedUpHandler += SpeedUpHandler;
        DialogContentComponent.researchSwapPanel.GetComponent<ResearchSwapPanel>().researchDetail.GetComponent<ResearchDetail>().researchHandler += StartResearchHandler;
        DialogContentComponent.researchSwapPanel.GetComponent<ResearchSwapPanel>().researchDetail.GetComponent<ResearchDetail>().instantResearchHandler += InstantResearchHandler;
        DialogContentComponent.researchSwapPanel.GetComponent<ResearchSwapPanel>().researchDetail.GetComponent<ResearchDetail>().playerVO = PlayerProxy.Instance.PlayerVO;
        DialogContentComponent.researchSwapPanel.GetComponent<ResearchSwapPanel>().researchDetail.GetComponent<ResearchDetail>().cityDetail = cityProxy.City;
        researchDialog = DialogContentComponent;

        // Shows the running research job's progress at once, instead of waiting for the next
        // JOB_UPDATED notification.
        JobVO vo = CityProxy.GetInstance().City.GetJob("research", true);
        if (vo != null)
        {
            DialogContentComponent.researchSwapPanel.GetComponent<ResearchSwapPanel>().researchList.GetComponent<ResearchList>().UpdateProgress(vo);
        }

        // A direct cast, unlike the Building property: data of another type throws here, and null
        // data makes the jumpTab read below throw.
        BuildingVO building = (BuildingVO)request.Data;

        // jumpTab is a one-shot request: it is cleared after switching to ResearchSwapPanel, so a
        // later opening with the same BuildingVO does not switch tabs again.
        if (building.jumpTab)
        {
            DialogContentComponent.tabPanel.OpenPage("ResearchSwapPanel");
            building.jumpTab = false;
        }
        // With no research job, the guidance path decides what to show. With a running job, a
        // pending guidance research type either shows the running info, when the types match, or
        // opens that type's page.
        if (CityProxy.GetJob("research") == null)
        {
            RegisterGuidanceDisplayObjects();
        }
        else
        {   //如果有研究在continue
            JobVO taskvo = CityProxy.GetJob("research");
            if (!string.IsNullOrEmpty(GuidanceTaskMeditor.Instance.researchType))
            {
                if (taskvo.research_type == GuidanceTaskMeditor.Instance.researchType)
                {
                    researchDialog.OpenResearchDialogIsRuningInfo();
                }
                else
                {
                    OpenResearchDialogPage(GuidanceTaskMeditor.Instance.researchType);
                }
            }
            // The pending type is consumed here whether or not it was set, so it acts on one
            // opening only.
            GuidanceTaskMeditor.Instance.researchType = string.Empty;
        }
    }
    /// <summary>
    /// Switches the dialog to its info view, then looks up the type in the manifest held by
    /// ManifestProxy and opens that entry in the swap panel.
    /// </summary>
    void OpenResearchDialogPage(string researchType)
    {
        researchDialog.OpenResearchDialogInfo();
        var manifest = (Facade.RetrieveProxy("ManifestProxy") as ManifestProxy).ManifestVO;
        ResearchManifestVO researchVo = manifest.getResearchManifestVO(researchType);
        DialogContentComponent.researchSwapPanel.GetComponent<ResearchSwapPanel>().OpenResearchListItemInfo(researchVo);
    }
    /// <summary>
    /// Registers three objects under guidance ids: the second tab button (index 1), the Agriculture
    /// list item's background button and the research button. The list built by CreateContent must
    /// contain an "Agriculture" key, or the dictionary lookup throws.
    /// </summary>
    void RegisterGuidanceDisplayObjects()
    {
        RegisterGuidanceDisplayObject(DialogContentComponent.tabPanel.Navigation.GetButtonAt(1).gameObject, "researchCenterResearchesTab");
        ResearchSwapPanel swapPanel = DialogContentComponent.researchSwapPanel.GetComponentInChildren<ResearchSwapPanel>();
        GameObject researchListItemArgiculture = swapPanel.researchList.gameObject.GetComponentInChildren<ResearchList>().itemsDic["Agriculture"].bgButton.gameObject;
        RegisterGuidanceDisplayObject(researchListItemArgiculture, "researchCenterAgriculture");
        GameObject button = swapPanel.researchDetail.GetComponentInChildren<ResearchDetail>().researchButton.gameObject;
        RegisterGuidanceDisplayObject(button, "researchCenterResearchButton");
        // Forwards the panel's opening-complete event as a notification, so guidance steps can
        // wait until the panel has finished opening.
        swapPanel.OpeningComplete += delegate
        {
            SendNotification("swapPanelOpeningComplete");
        };
        PlayerProxy playerProxy = Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;
        PlayerVO playerVO = playerProxy.PlayerVO;
        ManifestVO mani = (Facade.RetrieveProxy("ManifestProxy") as ManifestProxy).ManifestVO;
        RequirementsVO requirementsVO = mani.getResearchLevelRequirement("Agriculture", 1);
        // Guidance starts only when all three hold: the building is level 1, the player has no
        // Agriculture entry, and the Agriculture level 1 requirement passes. Otherwise a pending
        // guidance research type is opened and then cleared.
        if (Building.level == 1 && !playerVO.research.ContainsKey("Agriculture") && playerProxy.checkRequirement(requirementsVO))
        {
            SendNotification("startScienceCenterGuidance");
        }
        else if (!string.IsNullOrEmpty(GuidanceTaskMeditor.Instance.researchType))
        {
            OpenResearchDialogPage(GuidanceTaskMeditor.Instance.researchType);
            GuidanceTaskMeditor.Instance.researchType = string.Empty;
        }
    }

    /// <summary>
    /// Adds the job, resource, city and research-guidance notifications to the interests declared
    /// by the base mediator.
    /// </summary>
    public override IList<string> ListNotificationInterests()
    {
        IList<string> list = base.ListNotificationInterests();
        list.Add("JOB_UPDATED");
        list.Add("JOB_COMPLETED");
        list.Add("RESOURCE_CHANGED");
        list.Add("CITY_UPDATED");
        list.Add("research_guidance_task");
        return list;
    }

    public override void HandleNotification(INotification notification)
    {
        base.HandleNotification(notification);
        switch (notification.Name)
        {
            case "JOB_UPDATED":
                {
                    // Progress is refreshed only while the research dialog is the one currently
                    // open.
                    if (dialogProxy.CurrentOpenedDialogID != null && dialogProxy.CurrentOpenedDialogID == "researchDialog")
                    {
                        JobVO vo = CityProxy.GetInstance().City.GetJob("research", true);
                        if (vo != null)
                        {
                            DialogContentComponent.researchSwapPanel.GetComponent<ResearchSwapPanel>().researchList.GetComponent<ResearchList>().UpdateProgress(vo);
                        }
                    }
                    break;
                }
            case "JOB_COMPLETED":
                {
                    // An `as` cast, so a body that is not a JobVO is ignored, like a completed job
                    // from any queue other than "research".
                    JobVO completeJob = notification.Body as JobVO;
                    if (completeJob != null && completeJob.queue == "research")
                    {
                        SoundManager.Instance.PlaySound("FEMALE/research_complete");
                        if (DialogContentComponent != null && DialogContentComponent.researchSwapPanel != null)
                        {
                            // The list reads the level from the player now held (a player a reply
                            // brings replaces the one the list was made with).
                            ResearchList list = DialogContentComponent.researchSwapPanel.GetComponent<ResearchSwapPanel>().researchList.GetComponent<ResearchList>();
                            // The list is re-pointed at the current player before UpdateLevel, so
                            // the level it reads is the updated one.
                            list.playerVO = PlayerProxy.Instance.PlayerVO;
                            list.UpdateLevel(completeJob);
                        }
                    }
                    break;
                }
            case "RESOURCE_CHANGED":
                {
                    // Re-points the detail panel at the current player and city, then redraws it
                    // with UpdateContent(null).
                    if (DialogContentComponent != null && DialogContentComponent.researchSwapPanel != null)
                    {
                        DialogContentComponent.researchSwapPanel.GetComponent<ResearchSwapPanel>().researchDetail.GetComponent<ResearchDetail>().playerVO = PlayerProxy.Instance.PlayerVO;
                        DialogContentComponent.researchSwapPanel.GetComponent<ResearchSwapPanel>().researchDetail.GetComponent<ResearchDetail>().cityDetail = cityProxy.City;
                        DialogContentComponent.researchSwapPanel.GetComponent<ResearchSwapPanel>().researchDetail.GetComponent<ResearchDetail>().UpdateContent(null);
                    }
                    break;
                }
            case "CITY_UPDATED":
                {
                    // Same as RESOURCE_CHANGED, but the list is also rebuilt first from the
                    // manifest and the current player.
                    if (DialogContentComponent != null && DialogContentComponent.researchSwapPanel != null)
                    {
                        DialogContentComponent.researchSwapPanel.GetComponent<ResearchSwapPanel>().researchList.GetComponent<ResearchList>().CreateContent(ManifestProxy.manifestVO, PlayerProxy.Instance.PlayerVO);
                        DialogContentComponent.researchSwapPanel.GetComponent<ResearchSwapPanel>().researchDetail.GetComponent<ResearchDetail>().playerVO = PlayerProxy.Instance.PlayerVO;
                        DialogContentComponent.researchSwapPanel.GetComponent<ResearchSwapPanel>().researchDetail.GetComponent<ResearchDetail>().cityDetail = cityProxy.City;
                        DialogContentComponent.researchSwapPanel.GetComponent<ResearchSwapPanel>().researchDetail.GetComponent<ResearchDetail>().UpdateContent(null);
                    }
                    break;
                }
            case "research_guidance_task":
                {
                    ShowGuidacneResearchTask();
                    break;
                }
        }
    }

    /// <summary>
    /// Acts only while istResearchTypeInfo is set. If the research button is visible, it sends a
    /// guidance notification targeting that button and clears both flags. If not, it clears only
    /// Utils.WhesherTaskGuidance, so istResearchTypeInfo stays set for a later
    /// research_guidance_task.
    /// </summary>
    void ShowGuidacneResearchTask()
    {
        if (GuidanceTaskMeditor.Instance.istResearchTypeInfo)
        {
            if (DialogContentComponent.researchSwapPanel.GetComponent<ResearchSwapPanel>().researchDetail.GetComponent<ResearchDetail>().researchButton.gameObject.activeSelf)
            {
                TaskGuidanceVO item = new TaskGuidanceVO();
                item.goTarget = DialogContentComponent.researchSwapPanel.GetComponent<ResearchSwapPanel>().researchDetail.GetComponent<ResearchDetail>().researchButton.gameObject;
                item.whetherNgui = true;
                ApplicationFacade.Instance.SendNotification("opendialog_guidance_task", item);
                Utils.WhesherTaskGuidance = false;
                GuidanceTaskMeditor.Instance.istResearchTypeInfo = false;
            }
            else {
                Utils.WhesherTaskGuidance = false;
            }
            
        }

    }

    /// <summary>
    /// The requirement used is for the next level, current level + 1: at level 2, levels[3] is
    /// checked. If the player lacks it, the quick shop opens with that requirement as "res";
    /// otherwise research begins and the dialog closes. In both cases the guidance overlay is
    /// closed.
    /// </summary>
    private void StartResearchHandler(object sender, ResearchDetail.ResearchEventArgs e)
    {
        if (!PlayerProxy.Instance.CheckRequirementWithResources(e.vo.levels[PlayerProxy.Instance.PlayerVO.GetResearchLevel(e.vo.type) + 1]))
        {
            var attachment = new Dictionary<string, object>();
            attachment["res"] = e.vo.levels[PlayerProxy.Instance.PlayerVO.GetResearchLevel(e.vo.type) + 1];
            attachment["items"] = null;
            dialogProxy.OpenDialog("quick_shop_dialog", attachment);
        }
        else
        {
            cityProxy.BeginResearch(e.vo);
            dialogProxy.CloseDialogByID("researchDialog");
        }
        ApplicationFacade.Instance.SendNotification("closedialog_guidance_task");
    }
    /// <summary>
    /// Uses the same next-level requirement. If its ruby cost is more than the player holds, the
    /// quick-shop payment list is requested. Otherwise RubyWarn gets the cost as an int and runs
    /// the instant-research request through its callback.
    /// </summary>
    private void InstantResearchHandler(object sender, ResearchDetail.ResearchEventArgs e)
    {
        int researchLevel = PlayerProxy.Instance.PlayerVO.GetResearchLevel(e.vo.type) + 1;
        RequirementsVO requirementsVO = e.vo.levels[researchLevel];
        if (requirementsVO.ruby > PlayerProxy.Instance.PlayerVO.rubies)
        {
            SendNotification("requestPaymentList",StoreKitManager.TYPE_QUICK_SHOP);
        }
        else
        {
            RubyWarn.CheckAndExecute(RubyWarn.WarnPoint.InstantResearch, Convert.ToInt32(requirementsVO.ruby), () =>
            {
                cityProxy.RequestInstantResearch(e.vo);
            });
        }
    }
    /// <summary>
    /// Opens the job speed-up dialog with the clicked list item's body as its data.
    /// </summary>
    private void SpeedUpHandler(object sender, ListItem.ItemEventArgs e)
    {
        dialogProxy.OpenDialog("jobSpeedupDialog", e.body);
    }
}

/*
 * Mediates the alliance research dialog. Once the dialog is created it fills the list with the
 * current data, hooks the detail panel's research and instant-research events, and gives the
 * detail panel the player and city. It then marks rows whose research jobs are running, may jump
 * to the research tab, and registers the guidance targets. Afterwards, job notifications update
 * row progress or rebuild the list, and resource or city notifications refresh the detail panel.
 * Starting a research posts to the server and closes the dialog at once. Instant research first
 * checks the player's rubies.
 */
using System.Collections.Generic;
using PureMVC.Interfaces;
using UnityEngine;
using DI18n = PrivetorUtilities.DI18n;




public class AllianceResearchmediator : DialogMediator<AllianceResearchPanel>
{
    /// <summary>
    /// Used both as the mediator name and as the dialog ID. JOB_UPDATED compares the open dialog's
    /// ID with it.
    /// </summary>
    public new const string NAME = "allianceResearchDialog";

	#region Injections
	#endregion

    #region Fields

    private CityProxy cityProxy;
    private DialogsProxy dialogProxy;

    #endregion
    #region Init
    public AllianceResearchmediator()
        : base(NAME, NAME)
    {
        
    }

    /// <summary>
    /// Null when the opening request's data is not a BuildingVO.
    /// </summary>
    private BuildingVO Building
    {
        get { return this.DialogOpeningRequestVO.Data as BuildingVO; }
    }

    #endregion
    #region override
    public override void OnRegister()
    {
        base.OnRegister();
        // Both proxies are fetched when the mediator is registered. The handlers below use them
        // without a null check.
        cityProxy = Facade.RetrieveProxy("cityProxy") as CityProxy;
        dialogProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
        
    }

    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);

		        // CreateContent has to run before the job loop below, because UpdateProgress only
		        // finds rows that CreateList has put in itemsDic.
		        this.DialogContentComponent.researchSwapPanel.GetComponent<AllianceResearchSwappanel>().researchList.GetComponent<AllianceResearchListPanel>().CreateContent(ManifestProxy.manifestVO, PlayerProxy.Instance.PlayerVO);
        this.DialogContentComponent.researchSwapPanel.GetComponent<AllianceResearchSwappanel>().researchDetail.GetComponent<AllianceResearchDetail>().researchHandler +=
            StartResearchHandler;
        this.DialogContentComponent.researchSwapPanel.GetComponent<AllianceResearchSwappanel>().researchDetail.GetComponent<AllianceResearchDetail>().instantResearchHandler +=
            InstantResearchHandler;
        this.DialogContentComponent.researchSwapPanel.GetComponent<AllianceResearchSwappanel>().researchDetail.GetComponent<AllianceResearchDetail>().playerVO =
            PlayerProxy.Instance.PlayerVO;
        this.DialogContentComponent.researchSwapPanel.GetComponent<AllianceResearchSwappanel>().researchDetail.GetComponent<AllianceResearchDetail>().cityDetail =
            cityProxy.City;



        foreach(JobVO job in AllianceBaseProxy.Instance.GetResearchJobs())
        {
            var form = job;
            if(form !=null)
                this.DialogContentComponent.researchSwapPanel.GetComponent<AllianceResearchSwappanel>().researchList.GetComponent<AllianceResearchListPanel>().UpdateProgress(form);
        }
        // The request data must be a BuildingVO, or this cast throws. jumpTab is cleared after
        // use, so a later open with the same object does not jump again.
        BuildingVO vo = (BuildingVO)request.Data;

        if (vo.jumpTab)
        {
            this.DialogContentComponent.tabPanel.OpenPage("AllianceResearchSwapPanel");
            vo.jumpTab = false;
        }

        RegisterGuidanceDisplayObjects();

    }

    private void RegisterGuidanceDisplayObjects()
    {
        // The second navigation button, at index 1, is registered as the research tab's guidance
        // target.
        RegisterGuidanceDisplayObject(this.DialogContentComponent.tabPanel.Navigation
            .GetButtonAt(1).gameObject, "researchCenterResearchesTab");
        AllianceResearchSwappanel categoriesTab = this.DialogContentComponent.researchSwapPanel.GetComponentInChildren<AllianceResearchSwappanel>();
        // The research detail panel
        var researchButton = categoriesTab.researchDetail.GetComponentInChildren<AllianceResearchDetail>().researchButton.gameObject;
        RegisterGuidanceDisplayObject(researchButton, "researchCenterResearchButton");

        // Forwards the swap panel's opening as the "swapPanelOpeningComplete" notification.
        categoriesTab.OpeningComplete += (sender, e) => {
        SendNotification("swapPanelOpeningComplete");
        };
    }
    public override System.Collections.Generic.IList<string> ListNotificationInterests()
    {
        // Adds to the base class's interests rather than replacing them.
        IList<string> list = base.ListNotificationInterests();
        list.Add("JOB_UPDATED");
        list.Add("JOB_COMPLETED");
        list.Add("RESOURCE_CHANGED");
        list.Add("CITY_UPDATED");
        return list;
    }

    public override void HandleNotification(PureMVC.Interfaces.INotification notification)
    {
        base.HandleNotification(notification);
        switch (notification.Name)
        {
            case "JOB_UPDATED":
                // Progress is refreshed only while this dialog is the one open.
                if (dialogProxy.CurrentOpenedDialogID != null && dialogProxy.CurrentOpenedDialogID == NAME)
                {
                    IList<JobVO> jobs = AllianceBaseProxy.Instance.GetResearchJobs();
                    // This if has no braces, so its body is the for loop that follows.
                    if (jobs != null && jobs.Count != 0)

                        for (var i = 0; i < jobs.Count; i++)
                        {
                            DialogContentComponent.researchSwapPanel.GetComponent<AllianceResearchSwappanel>().researchList.GetComponent<AllianceResearchListPanel>().UpdateProgress(jobs[ i ]);
                        }
                }
                break;
            case "JOB_COMPLETED":
                JobVO job = notification.Body as JobVO;
                // Only jobs in the alliance research queue trigger the sound and the list rebuild.
                if (job != null && job.queue == "alliance_upgrade_research")
                {
                    SoundManager.Instance.PlaySound("FEMALE/research_complete");
				if(DialogContentComponent!=null && DialogContentComponent.researchSwapPanel!=null)
                    DialogContentComponent.researchSwapPanel.GetComponent<AllianceResearchSwappanel>().researchList.GetComponent<AllianceResearchListPanel>().CreateList();
                }
                break;
            case "RESOURCE_CHANGED":
			// Gives the detail panel the current player and city, then redraws it with no new
			// research.
			if(DialogContentComponent!=null && DialogContentComponent.researchSwapPanel!=null)
            {
                DialogContentComponent.researchSwapPanel.GetComponent<AllianceResearchSwappanel>().researchDetail.GetComponent<AllianceResearchDetail>().playerVO = PlayerProxy.Instance.PlayerVO;
                DialogContentComponent.researchSwapPanel.GetComponent<AllianceResearchSwappanel>().researchDetail.GetComponent<AllianceResearchDetail>().cityDetail = cityProxy.City;
                DialogContentComponent.researchSwapPanel.GetComponent<AllianceResearchSwappanel>().researchDetail.GetComponent<AllianceResearchDetail>().UpdateContent();
            }
                break;
            case "CITY_UPDATED":
			if(DialogContentComponent!=null && DialogContentComponent.researchSwapPanel!=null)
            {
                // Unlike RESOURCE_CHANGED, this also rebuilds the list through CreateContent,
                // which resets the tab labels and the rows.
                DialogContentComponent.researchSwapPanel.GetComponent<AllianceResearchSwappanel>().researchList.GetComponent<AllianceResearchListPanel>().CreateContent(ManifestProxy.manifestVO, PlayerProxy.Instance.PlayerVO);
                DialogContentComponent.researchSwapPanel.GetComponent<AllianceResearchSwappanel>().researchDetail.GetComponent<AllianceResearchDetail>().playerVO = PlayerProxy.Instance.PlayerVO;
                DialogContentComponent.researchSwapPanel.GetComponent<AllianceResearchSwappanel>().researchDetail.GetComponent<AllianceResearchDetail>().cityDetail = cityProxy.City;
                DialogContentComponent.researchSwapPanel.GetComponent<AllianceResearchSwappanel>().researchDetail.GetComponent<AllianceResearchDetail>().UpdateContent();
            }
                break;
        }
    }
    #endregion

	#region Views
	#endregion

	#region UI Events Handler

    /// <summary>
    /// The dialog closes right after the request is sent, without waiting for the server's reply.
    /// </summary>
    void StartResearchHandler(object sender, AllianceResearchDetail.ResearchEventArgs e)
    {
        BeginResearch(e.vo);
        dialogProxy.CloseCurrentDialog();
    }

    /// <summary>
    /// Sends the alliance ID and the research type. On success the callback returns without doing
    /// anything. On failure or no response it shows a confirmation with the server's error text, or
    /// with empty text when there is no response.
    /// </summary>
    void BeginResearch(AllianceResearchManifestVO vo)
    {
        string url = "alliance_bases/upgrade_research";
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("alliance_id", PlayerProxy.Instance.PlayerVO.alliance.id.ToString());
        parameters.Add("research_name", vo.type);
        DServerConnection.instance.Post<AllianceBaseDetailResponseVO>(url, parameters, delegate(AllianceBaseDetailResponseVO response)
         {
             if (response == null||!response.status)
             {
				ConfirmationVO confirmation = new ConfirmationVO(response!=null?response.error_msg:string.Empty, string.Empty, true,
					ConfirmationVO.CONFIRM_BIT, DI18n.T("common.confirm"),
					null, null);
				ApplicationFacade.Instance.PopupConfirmDialog(confirmation);

                 return;
             }
         }, null, true);
    }

    void InstantResearchHandler(object sender, AllianceResearchDetail.ResearchEventArgs e)
    {
        // The price is read at the player's research level plus one: a current level of 2 reads
        // levels[3].ruby.
        int lvl = PlayerProxy.Instance.PlayerVO.GetResearchLevel(e.vo.type)+1;
        int price = e.vo.levels[lvl].ruby;
        // Only a price above the balance opens the quick shop. When the price equals the balance,
        // the request goes ahead.
        if (price > PlayerProxy.Instance.PlayerVO.rubies)
        {
            SendNotification("requestPaymentList", StoreKitManager.TYPE_QUICK_SHOP);
        }
        else
        {
            cityProxy.RequestInstantAllianceResearch(e.vo);
        }
    }

    /// <summary>
    /// Opens the job speed-up dialog with the clicked item's body as its data.
    /// </summary>
    void SpeedUpHandler(object sender, ListItem.ItemEventArgs e)
    {
        dialogProxy.OpenDialog("jobSpeedupDialog", e.body, false);
    }
    #endregion
}

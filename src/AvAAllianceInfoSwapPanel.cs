/*
 * Hosts the alliance info sub-pages in one slider panel. In play mode, Awake instantiates eight
 * page prefabs, registers each under a string key, and wires their click and back delegates to
 * private methods here. Navigation uses only those keys: list rows open detail pages, and back
 * handlers return to "info" or to the parent page for nested views such as officer members and
 * request member info. Info row clicks are also reported outward through clickInfoListItemHandler.
 * Leaving the pending-request page calls backInfoFromPendingRequest, so both delegates must be
 * assigned before those paths run.
 */
using UnityEngine;
using PrivetorUtilities;

public class AvAAllianceInfoSwapPanel : SliderSwapPanel
{

    /// <summary>
    /// Each prefab field is paired with a hidden instance field that Awake fills. The instances,
    /// not the prefabs, are added as pages.
    /// </summary>
    public AllianceRequest allianceRequestPrefab;
    [HideInInspector]
    public AllianceRequest allianceRequest;
    public AvAAllianceInfoContent infoContentPrefab;
    [HideInInspector]
    public AvAAllianceInfoContent infoContent;
    public AlliancePendingRequest pendingRequestPrefab;
    [HideInInspector]
    public AlliancePendingRequest pendingRequest;
    public AllianceRequestMemberInfo requestMemberInfoPrefab;
    [HideInInspector]
    public AllianceRequestMemberInfo requestMemberInfo;
    public AllianceRecruitment recruitmentPrefab;
    [HideInInspector]
    public AllianceRecruitment recruitment;
    public AllianceOfficers officersPrefab;
    [HideInInspector]
    public AllianceOfficers officers;
    public AllianceOfficersMemberList officersMemberListPrefab;
    [HideInInspector]
    public AllianceOfficersMemberList officersMemberList;
    public AllianceGift allianceGiftPrefab;
    [HideInInspector]
    public AllianceGift allianceGift;

    public delegate void ClickInfoListItemCallBack (AllianceInfoListItemType s);

    public ClickInfoListItemCallBack clickInfoListItemHandler;

    public delegate void BackInfoFromPendingRequest ();

    public BackInfoFromPendingRequest backInfoFromPendingRequest;

    public override void Awake ()
    {
        base.Awake ();
        if (Application.isPlaying)
        {
            infoContent = Instantiate (infoContentPrefab) as AvAAllianceInfoContent;
            pendingRequest = Instantiate (pendingRequestPrefab) as AlliancePendingRequest;
            allianceRequest = Instantiate (allianceRequestPrefab) as AllianceRequest;
            allianceGift = Instantiate (allianceGiftPrefab) as AllianceGift;
            requestMemberInfo = Instantiate (requestMemberInfoPrefab) as AllianceRequestMemberInfo;
            recruitment = Instantiate (recruitmentPrefab) as AllianceRecruitment;
            officers = Instantiate (officersPrefab) as AllianceOfficers;
            officersMemberList = Instantiate (officersMemberListPrefab) as AllianceOfficersMemberList;
            
            // These string keys must match the ones passed to OpenPage in the handlers below.
            AddPage ("info", infoContent.gameObject);
            AddPage ("request", pendingRequest.gameObject);
            AddPage ("alliancerequest", allianceRequest.gameObject);
            AddPage ("gift", allianceGift.gameObject);
            AddPage ("requestMember", requestMemberInfo.gameObject);
            AddPage ("recruitment", recruitment.gameObject);
            AddPage ("officers", officers.gameObject);
            AddPage ("officersMember", officersMemberList.gameObject);
            
            // Delegates are wired after the pages are added. Clicks on infoContent rows come back
            // into ClickInfoListItemHandler.
            infoContent.clickItemHandler = ClickInfoListItemHandler;
            officers.clickItemHandler = ClickOfficersItemHandler;
            officers.backHandler = OfficersBack;
            officersMemberList.backHandler = OfficersMemberListBack;
            pendingRequest.backHandler = PendingRequestBackHandler;
            requestMemberInfo.backHandler = RequestMemberInfoBackHandler;
            allianceGift.backHandler = AllianceGiftBackHandlers;
            allianceRequest.backHandler = RequestBackHandlers;
        }
    }

    /// <summary>
    /// Maps an info row type to its page. Reinforcement and resources share the "alliancerequest"
    /// page and pass the type as data to tell them apart. Each listed case then notifies the outer
    /// handler; a type with no case opens nothing and notifies no one.
    /// </summary>
    public void ClickInfoListItemHandler (AllianceInfoListItemType s)
    {
        Debuger.Log ("sdfdsfdsf" + s);

        switch(s )
        {
            case AllianceInfoListItemType.OFFICER:
                OpenPage("officers");
                clickInfoListItemHandler(s);
                break;
            case AllianceInfoListItemType.REINFORCEMENT:
                OpenPage("alliancerequest", AllianceInfoListItemType.REINFORCEMENT);
                clickInfoListItemHandler(s);
                break;
            case AllianceInfoListItemType.RESOURCES:
                OpenPage("alliancerequest", AllianceInfoListItemType.RESOURCES);
                clickInfoListItemHandler(s);
                break;
            case AllianceInfoListItemType.GIFT:
                OpenPage("gift");
                clickInfoListItemHandler(s);
                break;
            case AllianceInfoListItemType.REQUEST:
                OpenPage("request");
                clickInfoListItemHandler(s);
                break;
            case AllianceInfoListItemType.RECRUIMENT:
                OpenPage("recruitment");
                clickInfoListItemHandler(s);
                break;
        }
    }

    /// <summary>
    /// Loads the chosen officer entry into the member list before switching to it, so the page
    /// already holds the new data when it opens.
    /// </summary>
    private void ClickOfficersItemHandler (string s)
    {
        officersMemberList.UpdateContent (s);
        OpenPage ("officersMember");
    }

    private void RequestBackHandlers ()
    {
        OpenPage ("info");
    }

    private void AllianceGiftBackHandlers ()
    {
        OpenPage ("info");
    }

    private void OfficersBack ()
    {
        OpenPage ("info");
    }

    private void OfficersMemberListBack ()
    {
        OpenPage ("officers");
    }

    /// <summary>
    /// Public so it can be subscribed to a list's item event. The event body is cast with "as",
    /// which gives null if it is not an AllianceMemberVO.
    /// </summary>
    public void ClickRequestMemberListItemHandler (object sender, ListItem.ItemEventArgs e)
    {
        requestMemberInfo.UpdateContent (e.body as AllianceMemberVO);
        OpenPage ("requestMember");
    }

    /// <summary>
    /// Notifies the owner first, then returns to the info page.
    /// </summary>
    private void PendingRequestBackHandler ()
    {
        backInfoFromPendingRequest ();
        OpenPage ("info");
    }

    /// <summary>
    /// Returns to the pending-request list from which the member detail was opened.
    /// </summary>
    private void RequestMemberInfoBackHandler ()
    {
        OpenPage ("request");
    }
}

/*
 * Hosts the alliance sub-pages as swappable pages. In play mode, Awake clones eight prefabs,
 * registers each under a string key with AddPage, and wires their back and click delegates to
 * methods here. Clicks from the info page become OpenPage calls and are then forwarded to
 * clickInfoListItemHandler. The back handlers step one level up: officer members go to officers,
 * request member goes to request, and the other wired pages go to info.
 */
using UnityEngine;

using PrivetorUtilities;


public class AllianceInfoSwapPanel : SliderSwapPanel
{

    public AllianceRequest allianceRequestPrefab;
    /// <summary>
    /// Clones created in Awake; HideInInspector keeps them out of the inspector, and they stay null
    /// outside play mode.
    /// </summary>
    [HideInInspector]public AllianceRequest allianceRequest;

    public AllianceInfoContent infoContentPrefab;
    [HideInInspector] public AllianceInfoContent infoContent;

    public AlliancePendingRequest pendingRequestPrefab;
    [HideInInspector] public AlliancePendingRequest pendingRequest;

    public AllianceRequestMemberInfo requestMemberInfoPrefab;
    [HideInInspector] public AllianceRequestMemberInfo requestMemberInfo;

    public AllianceRecruitment recruitmentPrefab;
    [HideInInspector] public AllianceRecruitment recruitment;

    public AllianceOfficers officersPrefab;
    [HideInInspector] public AllianceOfficers officers;

	public AllianceOfficersMemberList officersMemberListPrefab;
	[HideInInspector]public AllianceOfficersMemberList officersMemberList;

    public AllianceGift allianceGiftPrefab;
    [HideInInspector] public AllianceGift allianceGift;

    public delegate void ClickInfoListItemCallBack(AllianceInfoListItemType s);
    public ClickInfoListItemCallBack clickInfoListItemHandler;

    public delegate void BackInfoFromPendingRequest();
    public BackInfoFromPendingRequest backInfoFromPendingRequest;

    public override void Awake()
    {
        base.Awake();
        // Cloning and wiring happen only while playing, so in the editor every clone field and
        // delegate stays unassigned.
        if (Application.isPlaying)
        {
            this.infoContent = Instantiate(this.infoContentPrefab) as AllianceInfoContent;
            this.pendingRequest = Instantiate(this.pendingRequestPrefab) as AlliancePendingRequest;
            this.allianceRequest = Instantiate(this.allianceRequestPrefab) as AllianceRequest;
            this.allianceGift = Instantiate(this.allianceGiftPrefab) as AllianceGift;
            this.requestMemberInfo = Instantiate(this.requestMemberInfoPrefab) as AllianceRequestMemberInfo;
            this.recruitment = Instantiate(this.recruitmentPrefab) as AllianceRecruitment;
            this.officers = Instantiate(this.officersPrefab) as AllianceOfficers;
			this.officersMemberList = Instantiate(this.officersMemberListPrefab) as AllianceOfficersMemberList;

            // These keys are the names OpenPage uses throughout this class.
            this.AddPage("info", this.infoContent.gameObject);
            this.AddPage("request", this.pendingRequest.gameObject);
            this.AddPage("alliancerequest", this.allianceRequest.gameObject);
            this.AddPage("gift", this.allianceGift.gameObject);
            this.AddPage("requestMember", this.requestMemberInfo.gameObject);
            this.AddPage("recruitment", this.recruitment.gameObject);
            this.AddPage("officers", this.officers.gameObject);
			this.AddPage("officersMember",officersMemberList.gameObject);

            this.infoContent.clickItemHandler = this.ClickInfoListItemHandler;
            this.officers.clickItemHandler = this.ClickOfficersItemHandler;
            this.officers.backHandler = this.OfficersBack;
			this.officersMemberList.backHandler = this.OfficersMemberListBack;
            this.pendingRequest.backHandler = this.PendingRequestBackHandler;
            this.requestMemberInfo.backHandler = this.RequestMemberInfoBackHandler;
            this.allianceGift.backHandler = this.AllianceGiftBackHandlers;
            this.allianceRequest.backHandler = this.RequestBackHandlers;
        }
    }

    public void ClickInfoListItemHandler(AllianceInfoListItemType s)
    {
        // The page opens before the outer handler is told. Reinforcement and resources share the
        // alliancerequest page and pass the type as a second argument. The alliance base row opens
        // no page and is only forwarded, and types not listed are ignored.
        switch (s)
        {
            case AllianceInfoListItemType.OFFICER:
                this.OpenPage("officers");
                this.clickInfoListItemHandler(s);
                break;
            case AllianceInfoListItemType.REINFORCEMENT: 
                this.OpenPage("alliancerequest", AllianceInfoListItemType.REINFORCEMENT);
                this.clickInfoListItemHandler(s);
                break;
            case AllianceInfoListItemType.RESOURCES:
                this.OpenPage("alliancerequest", AllianceInfoListItemType.RESOURCES);
                this.clickInfoListItemHandler(s);
                break;
            case AllianceInfoListItemType.GIFT:
                this.OpenPage("gift");
                this.clickInfoListItemHandler(s);
                break;
            case AllianceInfoListItemType.REQUEST:
                this.OpenPage("request");
                this.clickInfoListItemHandler(s);
                break;
            case AllianceInfoListItemType.RECRUIMENT:
                this.OpenPage("recruitment");
                this.clickInfoListItemHandler(s);
                break;
			case AllianceInfoListItemType.ALLIANCEBASE:
				this.clickInfoListItemHandler(s);
				break;
        }
    }

    private void ClickOfficersItemHandler(string s)
    {
		// The member list is filled with the chosen string before it is shown.
		this.officersMemberList.UpdateContent(s);
		this.OpenPage("officersMember");
    }

    private void RequestBackHandlers()
    {
        this.OpenPage("info");
    }

    private void AllianceGiftBackHandlers()
    {
        this.OpenPage("info");
    }

    private void OfficersBack()
    {
        this.OpenPage("info");
    }

	private void OfficersMemberListBack()
	{
		this.OpenPage("officers");
	}

    /// <summary>
    /// Public event handler for request list items; Awake does not subscribe it. The body is cast
    /// with as, so a body that is not an AllianceMemberVO reaches UpdateContent as null.
    /// </summary>
    public void ClickRequestMemberListItemHandler(object sender, ListItem.ItemEventArgs e)
    {
        this.requestMemberInfo.UpdateContent(e.body as AllianceMemberVO);
        this.OpenPage("requestMember");
    }

    private void PendingRequestBackHandler()
    {
        // Notifies the owner before switching back to info, so backInfoFromPendingRequest must be
        // assigned.
        this.backInfoFromPendingRequest();
        this.OpenPage("info");
    }

    private void RequestMemberInfoBackHandler()
    {
        // Goes one level up to the pending request list rather than to info.
        this.OpenPage("request");
    }
}

/*
 * Hosts eleven sub-pages inside one sliding page container, switches between them by string ID,
 * and keeps a back stack so drilled-into pages can return to where they came from. Awake builds
 * the tab strip, creates every page from its prefab, registers each under an ID with AddPageAt,
 * and wires the pages' callbacks to the navigation methods here. Any handler that opens a deeper
 * page first pushes the ID to return to onto poolList, and BackHandler pops it. Tab clicks and the
 * public Open entry points start a fresh stack. The background blur lives in a shader float and is
 * animated through BackgroundBlurPow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PrivetorUtilities;

public class GeneralDialog : SliderSwapPanel, IUIPage
{
	public event System.EventHandler ClosingComplete;
	public event System.EventHandler GoBack;

	/// <summary>
	/// Page IDs are the keys given to AddPageAt and OpenPage, and the tab entries carry the same
	/// IDs back in vo.id, so a tab's ID must match a registered page.
	/// </summary>
	public const string BUILDING_DETAIL_ID = "buildingDetailId";
	public const string RECRUIT_GENERAL_ID = "recruitGeneralId";
	public const string RECRUIT_GENERAL_RESULT_ID = "recruitGeneralResultId";
    public const string GACHA_DETAIL_ID = "gacha_detail_id";
	public const string GENERAL_LIST_ID = "generalListId";
	public const string GENERAL_DETAIL_ID = "generalDetailId";
	public const string UPGRADE_AND_MERGE_ID = "upgradeAndMergeId";
	public const string UPGRADE_GENERAL_ID = "upgradeGeneralId";
	public const string MERGE_GENERAL_ID = "mergeGeneralId";
    public const string ASSIGN_GENERAL_ID = "assignGeneralId";
	public const string ASSISTANT_GENERAL_ID = "assistantGeneralId";
	private const string SOUND_DIR = "GENERAL/";
	public const string GACHA_EFFECT = "general_gacha_effect";
	public const string GACHA_HIT = "general_gacha_hit";
	public const string MERGE = "general_merge";
	public const string UPGRADE = "general_upgrade";

	public BuildingDetails buildingDetailsPrefab;
	public RecruitGeneralPage recruitGeneralPagePrefab;
    public GachaDetail gachaDetailPrefab;
	public RecruitGeneralResultPage recruitGeneralResultPagePrefab;
	public GeneralList generalListPrefab;
	public GeneralDetail generalDetailPrefab;
	public UpgradeAndMergeBasicPage upgradeAndMergeBasicPagePrefab;
	public UpgradeGeneralPage upgradeGeneralPagePrefab;
	public MergeGeneralPage mergeGeneralPagePrefab;
	public AssignGeneralPage assignGeneralPagePrefab;
	public AssistantGeneralPage assistantGeneralPagePrefab;

    public AdsSummary adsPrefab;
    [HideInInspector]public AdsSummary ads;

    private BuildingDetails buildingDetails;
	[HideInInspector]public RecruitGeneralPage recruitGeneralPage;
	[HideInInspector]public RecruitGeneralResultPage recruitGeneralResultPage;
    [HideInInspector]public GachaDetail gachaDetail;
	[HideInInspector]public GeneralList generalList;
	[HideInInspector]public GeneralDetail generalDetail;
	[HideInInspector]public UpgradeAndMergeBasicPage upgradeAndMergeBasicPage;
	[HideInInspector]public UpgradeGeneralPage upgradeGeneralPage;
	[HideInInspector]public MergeGeneralPage mergeGeneralPage;
    [HideInInspector]public AssignGeneralPage assignGeneralPage;
	[HideInInspector]public AssistantGeneralPage assistantGeneralPage;

	public TabButtonList buttonList;
	public UITexture generalBG;
	public UISprite line;
	public UISprite black;

    public MainDialog mainDialog;

	public static string enter_point = "0";

    public delegate void OpenSortDialog(UI_General_option option);
    public OpenSortDialog openDialogHandler;

    private object data;

    /// <summary>
    /// Back stack of page IDs: the last entry is the page BackHandler reopens. Drill-down handlers
    /// push before opening; tab and entry-point navigation clear it.
    /// </summary>
    public List<string> poolList = new List<string>();

	public override void Awake ()
	{
		base.Awake();

		// Only five of the eleven page IDs get a tab; the other pages are reached only through
		// handlers that push onto poolList.
		List<TabButtonVO> tablist = new List<TabButtonVO>();
		tablist.Add(new TabButtonVO(RECRUIT_GENERAL_ID ,DI18n.T("dialogs.general.tab.gacha") ,"button_task_list_normal" ,"button_task_list_selected"));
		tablist.Add(new TabButtonVO(GENERAL_LIST_ID ,DI18n.T("dialogs.general.tab.generallist") ,"button_task_list_normal" ,"button_task_list_selected"));
		tablist.Add(new TabButtonVO(UPGRADE_AND_MERGE_ID ,DI18n.T("dialogs.general.tab.upgrade") ,"button_task_list_normal" ,"button_task_list_selected"));
        tablist.Add(new TabButtonVO(ASSIGN_GENERAL_ID, DI18n.T("dialogs.general.tab.assign"), "button_task_list_normal", "button_task_list_selected"));
		tablist.Add (new TabButtonVO(BUILDING_DETAIL_ID ,DI18n.T("dialogs.general.tab.detail") ,"button_task_list_normal" ,"button_task_list_selected"));

		buttonList.Create(tablist);
		buttonList.clickTabButtonHandler = ClickTabButtonListHandler;

		Transform temp_tran = buttonList.transform;

		// The divider sits one unit above the tab bar at z -4, and the black strip behind the tabs
		// at z -1 is sized to the tab bar's measured height.
		line.transform.localPosition = new Vector3(temp_tran.localPosition.x,temp_tran.localPosition.y+1,-4);
		line.transform.localScale    = new Vector3(640,8,1);

		Bounds temp_tran_bounds = NGUIMath.CalculateRelativeWidgetBounds(temp_tran);

		black.transform.localPosition = new Vector3(temp_tran.localPosition.x,temp_tran.localPosition.y,-1);
		black.transform.localScale    = new Vector3(640,temp_tran_bounds.size.y,1);

		buildingDetails = UnityEngine.Object.Instantiate(buildingDetailsPrefab) as BuildingDetails;
		buildingDetails.bSkipOnAdded = true;
		// NGUI clipRange is centre x, centre y, width, height, so this clips the details list to x
		// 0..640 and y 0..-740.
		buildingDetails.draggablePanel.GetComponent<UIPanel>().clipRange = new Vector4(320,-370,640,740);

		recruitGeneralPage = UnityEngine.Object.Instantiate(recruitGeneralPagePrefab) as RecruitGeneralPage;
        gachaDetail = UnityEngine.Object.Instantiate(gachaDetailPrefab) as GachaDetail;
		recruitGeneralResultPage = UnityEngine.Object.Instantiate(recruitGeneralResultPagePrefab) as
			RecruitGeneralResultPage;
		generalList = UnityEngine.Object.Instantiate(generalListPrefab) as GeneralList;
		generalDetail = UnityEngine.Object.Instantiate(generalDetailPrefab) as GeneralDetail;
		upgradeAndMergeBasicPage = UnityEngine.Object.Instantiate(upgradeAndMergeBasicPagePrefab) as UpgradeAndMergeBasicPage;
		upgradeGeneralPage = UnityEngine.Object.Instantiate(upgradeGeneralPagePrefab) as UpgradeGeneralPage;
		mergeGeneralPage = UnityEngine.Object.Instantiate(mergeGeneralPagePrefab) as MergeGeneralPage;
        assignGeneralPage = UnityEngine.Object.Instantiate(assignGeneralPagePrefab) as AssignGeneralPage;
		assistantGeneralPage = UnityEngine.Object.Instantiate(assistantGeneralPagePrefab) as AssistantGeneralPage;

        
        ads = UnityEngine.Object.Instantiate(adsPrefab) as AdsSummary;
        // Pages registered at 0 to 5 have a tab or are reached from the upgrade tab; those from 6
        // on are reached only by drilling down.
        AddPageAt(0, RECRUIT_GENERAL_ID, recruitGeneralPage.gameObject);
        AddPageAt(1, UPGRADE_AND_MERGE_ID, upgradeAndMergeBasicPage.gameObject);
        AddPageAt(2, UPGRADE_GENERAL_ID, upgradeGeneralPage.gameObject);
        AddPageAt(3, MERGE_GENERAL_ID, mergeGeneralPage.gameObject);
        AddPageAt(4, ASSIGN_GENERAL_ID, assignGeneralPage.gameObject);
        AddPageAt(5, BUILDING_DETAIL_ID, buildingDetails.gameObject);
        
        AddPageAt(6, GACHA_DETAIL_ID, gachaDetail.gameObject);
        AddPageAt(7, RECRUIT_GENERAL_RESULT_ID, recruitGeneralResultPage.gameObject);
        AddPageAt(8, GENERAL_LIST_ID, generalList.gameObject);
        AddPageAt(9, GENERAL_DETAIL_ID, generalDetail.gameObject);
        AddPageAt(10, ASSISTANT_GENERAL_ID, assistantGeneralPage.gameObject);
        

        // Pages opened by drilling down return through BackHandler, which relies on their opener
        // having pushed a return ID.
        recruitGeneralResultPage.backHandler = BackHandler;
        gachaDetail.backHandler = BackHandler;
        // A general clicked in the gacha detail opens a separate dialog through the dialogs proxy,
        // so poolList is left unchanged.
        gachaDetail.GeneralClickedHandler = OnGeneralClicked;

		upgradeAndMergeBasicPage.OnUpgradeHandler += OnUpgradeHandler;
		upgradeGeneralPage.backHandler = BackHandler;

		upgradeAndMergeBasicPage.SetAssistant (GeneralProxy.Instance.IsAssistantSwitch);
		upgradeAndMergeBasicPage.OnAssistantHandler += OnAssistantHandler;
		assistantGeneralPage.backHandler = BackHandler;

		// Both the ads block embedded in the upgrade page and the standalone ads object forward
		// their clicks to the recruit page's handlers; each is checked for null first.
		if (null != upgradeAndMergeBasicPage.ads) {
			upgradeAndMergeBasicPage.ads.ClickLiveopsAds = recruitGeneralPage.ClickAdsSummaryLiveops;
			upgradeAndMergeBasicPage.ads.ClickJackpotAds = recruitGeneralPage.ClickAdsSummaryJackpot;
			upgradeAndMergeBasicPage.ads.ClickTime1Ads = recruitGeneralPage.ClickAdsSummaryTime1;
			upgradeAndMergeBasicPage.ads.ClickTime10Ads = recruitGeneralPage.ClickAdsSummaryTime10;
		}

        if (null != ads)
        {
            ads.InitAdsSummary();
            ads.ClickLiveopsAds = recruitGeneralPage.ClickAdsSummaryLiveops;
            ads.ClickJackpotAds = recruitGeneralPage.ClickAdsSummaryJackpot;
            ads.ClickTime1Ads = recruitGeneralPage.ClickAdsSummaryTime1;
            ads.ClickTime10Ads = recruitGeneralPage.ClickAdsSummaryTime10;
        }

		upgradeAndMergeBasicPage.OnMergeHandler += OnMergeHandler;
		mergeGeneralPage.backHandler = BackHandler;

		generalList.backHandler = BackHandler;

		generalDetail.ClickBackHandler = BackHandler;
		generalDetail.ClickMergeHandler = OnGeneralDetailMergeClick;
		generalDetail.ClickUpgradeHandler = OnGeneralDetailUpdateClick;
	}

	/// <summary>
	/// Pushes the detail page so backing out of merge returns to the same general's detail rather
	/// than to the upgrade tab.
	/// </summary>
	private void OnGeneralDetailMergeClick(GeneralVO ageneral)
	{
		poolList.Add(GENERAL_DETAIL_ID);
		OpenPage(MERGE_GENERAL_ID ,new global::MergeGeneralPage.OpenRequest{general = ageneral});
	}

	private void OnGeneralDetailUpdateClick(GeneralVO ageneral)
	{
		poolList.Add(GENERAL_DETAIL_ID);
		OpenPage(UPGRADE_GENERAL_ID ,new global::UpgradeGeneralPage.OpenRequest{general = ageneral});
	}

	/// <summary>
	/// The upgrade, merge and assistant buttons all push the upgrade tab as the return point and
	/// open their page with clear set in the request.
	/// </summary>
	private void OnUpgradeHandler(object sender ,EventArgs e)
	{
		poolList.Add(UPGRADE_AND_MERGE_ID);
		OpenPage(UPGRADE_GENERAL_ID , new UpgradeGeneralPage.OpenRequest{clear = true});
	}

	private void OnMergeHandler(object sender ,EventArgs e)
	{
		poolList.Add(UPGRADE_AND_MERGE_ID);
		OpenPage(MERGE_GENERAL_ID , new MergeGeneralPage.OpenRequest{clear = true});
	}

	private void OnAssistantHandler(object sender ,EventArgs e)
	{
		poolList.Add(UPGRADE_AND_MERGE_ID);
		OpenPage(ASSISTANT_GENERAL_ID , new AssistantGeneralPage.OpenRequest{clear = true});
	}

	/// <summary>
	/// A tab click is a fresh root, so the back stack is emptied before opening. The general list
	/// gets SetSource(null) first, and the shared background is hidden only on the building detail
	/// tab.
	/// </summary>
	private void ClickTabButtonListHandler(TabButtonVO vo)
	{
		poolList.Clear();

		if(vo.id == GENERAL_LIST_ID)
		{
			generalList.SetSource(null);
		}

		OpenPage(vo.id , null , false);

		generalBG.gameObject.SetActive(vo.id != BUILDING_DETAIL_ID);
	}

	/// <summary>
	/// Same effect as clicking the upgrade tab, but called from outside: it updates the tab strip,
	/// clears the stack, opens the page and shows the background.
	/// </summary>
	public void OpenUpdateAndEvolve()
	{
		buttonList.SetTaskCreate();
		
		poolList.Clear();
		OpenPage(UPGRADE_AND_MERGE_ID, null , false);
		generalBG.gameObject.SetActive(true);
	}

	public void OpenGeneralListID ()
	{
		buttonList.SetGeneralList();
		
		poolList.Clear();
		generalList.SetSource(null);
		OpenPage(GENERAL_LIST_ID, null , false);
		generalBG.gameObject.SetActive(true);
	}

	/// <summary>
	/// The current page is pushed so back returns to it, and the background blur then animates from
	/// 0 to 0.1.
	/// </summary>
	public void OpenRecruitResultHandler(GachaVO pGacha, List<GeneralVO> pGenerals)
	{
		poolList.Add(this.CurrentPageID);
		OpenPage(RECRUIT_GENERAL_RESULT_ID,new RecruitGeneralResultPage.OpenRequest{gacha = pGacha ,generals = pGenerals});
		TweenBgBlur(0 ,0.1f);
	}

    public void OpenGachaDetail(GachaDetail.OpenRequest data)
    {
        poolList.Add(this.CurrentPageID);
        OpenPage(GACHA_DETAIL_ID, data);
    }

	/// <summary>
	/// Expects at least one entry in poolList; on an empty list the last-index lookup throws. The
	/// blur is reversed only if some blur is present. When the last entry is the general list and
	/// it is the only entry, the list gets SetSource(null) before reopening. For example,
	/// [generalListId] reopens the list with SetSource(null) and leaves the stack empty.
	/// </summary>
	private void BackHandler()
	{
		if(BackgroundBlurPow>0)TweenBgBlur(0.1f,0);

		if(poolList[poolList.Count-1] == GENERAL_LIST_ID &&
			poolList.Count == 1) generalList.SetSource(null);

		OpenPage(poolList[poolList.Count-1],null);

		poolList.RemoveAt(poolList.Count-1);
	}

	public BuildingDetails BuildingDetails
    {
        get
        {
            return buildingDetails;
        }
    }

	/// <summary>
	/// The shader stores blur on a 0..16 scale and this property exposes it divided by 16: setting
	/// 0.1 writes _Blurpow 1.6. With no background, or a different shader, it reads 0 and ignores
	/// writes, so BackHandler skips the reverse tween.
	/// </summary>
	public float BackgroundBlurPow
	{
		get
		{
			if(generalBG!=null &&
				generalBG.material.shader.name == "ZSL/SimpleBlurShader")
			{
				return generalBG.material.GetFloat("_Blurpow")/16;
			}

			return 0;
		}
		set
		{
			if(generalBG!=null &&
				generalBG.material.shader.name == "ZSL/SimpleBlurShader")
			{
				generalBG.material.SetFloat("_Blurpow",value*16);
				generalBG.MarkAsChangedLite();
			}
		}
	}

	public void TweenBgBlur(float f ,float t)
	{
		// Tweens a float from f to t on the background object, passing 2 as the duration argument.
		// Each step writes into BackgroundBlurPow, which pushes the value to the material.
		TweenFloat.Begin( generalBG.gameObject , 2 , f , t , (obj)=>{ BackgroundBlurPow = obj; });
	}

	/// <summary>
	/// Stretches the background down to 80 units past the tab bar and sets the UV height to the
	/// same fraction of 1136. For example, a background at y 500 and tabs at y -400 give a height
	/// of 980 and a UV height of about 0.863.
	/// </summary>
	private void ResizeBackgroud()
	{
		float temp_high = generalBG.transform.localPosition.y - buttonList.transform.localPosition.y + 80;

		generalBG.transform.localScale    = new Vector3(640,temp_high,1);

		float temp_rect_h =( temp_high )/1136.0f;

		Rect temp      = generalBG.uvRect;
			 temp.height = temp_rect_h;
		generalBG.uvRect    = temp;
	}

	/// <summary>
	/// The setter forwards to buildingDetails, which exists only after Awake, so Data must not be
	/// set before Awake has run.
	/// </summary>
	public object Data
	{
        get
        {
            return data;
        }
        set
        {
            data = value;
            buildingDetails.Data = value;
        }
	}

	/// <summary>
	/// The only work done on open is resizing the background to the current tab bar position.
	/// </summary>
	public void Open()
	{
		ResizeBackgroud();
	}

	public void Close()
	{
	}

	private void PopupGeneralDetail(GeneralVO vo)
	{
		poolList.Add(GENERAL_LIST_ID);
		OpenPage(GENERAL_DETAIL_ID,vo);
	}

	/// <summary>
	/// The general is passed in an OpenRequest and the dialog opens through the dialogs proxy
	/// instead of as a page here.
	/// </summary>
	private void OnGeneralClicked(GeneralVO ageneral)
	{
		DialogsProxy _dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
		_dialogsProxy.OpenDialog("GNEERAL_DETAIL", new GeneralDetail.OpenRequest() { general = ageneral }, false);
	}

    /// <summary>
    /// Sound names are resolved under SOUND_DIR on the SFX channel, and nothing plays if no sound
    /// proxy is registered.
    /// </summary>
    public static void PlaySound(string soundname)
    {
        SoundProxy soundProxy = ApplicationFacade.Instance.RetrieveProxy("sound") as SoundProxy;

		if(soundProxy != null)
			soundProxy.PlaySound(SOUND_DIR +soundname, SoundChannel.SFX);
    }
}

/*
 * Step-by-step march setup panel built on a slider swap panel. Awake creates every sub-page from
 * its prefab, parks it offscreen under this panel and starts with only the march type page. The
 * Next, Back and March handlers rebuild or walk the page list according to the static
 * SelectMarchTypeContent.selected and switch the next, march and back buttons. CheckTip then
 * refreshes labels, the bottom tip and button enabling for the new page. Outcomes leave the panel
 * as events, and OpenPageAt calls each page's BeforeOpen before the base switch. bottomTip and
 * static_selectMarchType are static fields shared by all instances.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using PrivetorUtilities;
using UnityEngine;

#endregion

public class MarchSwapPanel : SliderSwapPanel
{
    #region Custom Events

    /// <summary>
    /// Raised with a ConfirmationVO built from localized warning text whenever validation stops a
    /// step or a march.
    /// </summary>
    public event EventHandler<MarchEventArgs> popupWarning;
    public event EventHandler<EventArgs> marchHandler;
    public event EventHandler<EventArgs> pvpHandler;
    public event EventHandler<EventArgs> wallDefenseHandler;
    public event EventHandler<EventArgs> troopSavingHandler; // 编辑部队和保存部队
    /// <summary>
    /// Raised by Back only when the page reached is the custom troop list, and only if subscribed.
    /// </summary>
    public event EventHandler<EventArgs> backFromTroopSettingHandler;

    /// <summary>
    /// A derived class cannot invoke an event declared here, so these protected wrappers raise the
    /// events on its behalf.
    /// </summary>
    protected void marchHandlerWrapper()
    {
        this.marchHandler(this, EventArgs.Empty);
    }

    protected void popupWarningWrapper(ConfirmationVO vo)
    {
        this.popupWarning(this, new MarchEventArgs(vo));
    }

    protected void troopSavingHandleWrapper()
    {
        this.troopSavingHandler(this, EventArgs.Empty);
    }

    /// <summary>
    /// Carries the confirmation dialog content to popupWarning subscribers.
    /// </summary>
    public class MarchEventArgs : EventArgs
    {
        public ConfirmationVO vo;

        public MarchEventArgs(ConfirmationVO vo)
        {
            this.vo = vo;
        }
    }

    #endregion

    #region MarchSwapPanel Elements

    /// <summary>
    /// Prefab references. Awake instantiates each one and stores the copy in the matching field
    /// below, and those copies are what the page list holds.
    /// </summary>
    public SelectMarchTypeContent selectMarchTypePrefab;
    public SelectGeneralList selectGeneralListPrefab;
    /// <summary>
    /// Used instead of the general list prefab when GeneralProxy reports the assistant switch on.
    /// Its instance is still stored in selectGeneralList.
    /// </summary>
    public SelectAssistantGeneralList selectAssistantGeneralListPrefab;
    public SelectDragonList selectDragonListPrefab;
    public SelectBoostList selectBoostListPrefab;
    public SelectTroopsList selectTroopsListPrefab;
    public SelectCustomTroopsList selectCustomTroopsListPrefab;

    public SelectMarchTypeContent selectMarchType;
    public SelectGeneralList selectGeneralList;
    public SelectDragonList selectDragonList;
    public SelectBoostList selectBoostList;
    public SelectTroopsList selectTroopsList;
    public SelectCustomTroopsList selectCustomTroopsList;

    public UIImageButton backButton;
    public UIImageButton nextButton;
    public UIImageButton marchButton;
    public UILabel nextButtonLabel;
    public UILabel marchButtonLabel;

    public UILabel tip;
    /// <summary>
    /// Static, so it refers to the tip of whichever panel ran Awake last.
    /// </summary>
    public static UILabel bottomTip;

    /// <summary>
    /// Assigned in Awake to this panel's march type page for static access.
    /// </summary>
    public static SelectMarchTypeContent static_selectMarchType;
    #endregion Elements

    /// <summary>
    /// Called by Next with NextPart as the continuation, a localized message and a warn point, so
    /// the handler can resume the step by invoking the action.
    /// </summary>
    public Action<Action, string, MarchMediator.WarnPoint> GeneralAttention;

    public override void Awake()
    {
        base.Awake();
        // Hard clipping to this fixed clip range hides sub-page content outside the window.
        clipRange = new Vector4(300, -400, 590, 960);
        clipping = UIDrawCall.Clipping.HardClip;

        selectMarchType = (SelectMarchTypeContent)Instantiate(selectMarchTypePrefab);

        // When the assistant switch is on, the assistant variant fills selectGeneralList, so all
        // later code treats it as the general list.
        if (GeneralProxy.Instance.IsAssistantSwitch)
        {
            selectGeneralList = (SelectAssistantGeneralList)Instantiate(selectAssistantGeneralListPrefab);
        }
        else
        {
            selectGeneralList = (SelectGeneralList)Instantiate(selectGeneralListPrefab);
        }
        selectDragonList = (SelectDragonList)Instantiate(selectDragonListPrefab);
        selectBoostList = (SelectBoostList)Instantiate(selectBoostListPrefab);
        selectTroopsList = (SelectTroopsList)Instantiate(selectTroopsListPrefab);
        selectCustomTroopsList = (SelectCustomTroopsList)Instantiate(selectCustomTroopsListPrefab);
        // Copied into the static field before the button setup below and CheckTip read it.
        bottomTip = tip;

        // Runs before any page is added: it parents every sub-page under this panel and parks it
        // at x=10000.
        Init();
        static_selectMarchType = selectMarchType;
        // At first only the march type page exists. Next rebuilds the list once a type has been
        // chosen.
        AddPageAt(0, "selectMarchType", selectMarchType.gameObject);
        OpenPageAt(0);

        backButton.gameObject.SetActive(false);
        marchButton.gameObject.SetActive(false);
        bottomTip.gameObject.SetActive(false);

        nextButtonLabel.text = DI18n.T("common.next");
        marchButtonLabel.text = DI18n.T("common.attack");
    }
    

    /// <summary>
    /// True only in the layout built by selectTroopAndMarch, where the custom troop page is at 0
    /// and the boost list is open at index 1. In the full attack layouts the boost list sits at
    /// index 4 or 5, so this stays false there.
    /// </summary>
    public bool UsingCustomTroop
    {
        get { return CurrentPageID == "selectBoostList" && currentPageIndex == 1 && GetPageAt(0).ID == "selectCustomTroopsList"; }
    }

    /// <summary>
    /// Back Button ClickHandler
    /// </summary>
    private void Back()
    {
        // Button state is chosen from the page being left. Leaving the boost list lands on the
        // troop page, which shows march; leaving any other page shows next.
        if (CurrentPageID == "selectBoostList")
        {
            nextButton.gameObject.SetActive(false);
            marchButton.gameObject.SetActive(true);
        }
        else
        {
            nextButton.gameObject.SetActive(true);
            marchButton.gameObject.SetActive(false);
        }
        // This is tested before moving, so in the shortcut layout the full flow (custom troops,
        // general, dragon, troops, boost) is rebuilt and opened at its first page.
        if (UsingCustomTroop)
        {
            clearPage();
            AddPageAt(0, "selectCustomTroopsList", selectCustomTroopsList.gameObject);
            AddPageAt(1, "selectGeneralList", selectGeneralList.gameObject);
            AddPageAt(2, "selectDragonList", selectDragonList.gameObject);
            AddPageAt(3, "selectTroopList", selectTroopsList.gameObject);
            AddPageAt(4, "selectBoostList", selectBoostList.gameObject);
            OpenPageAt(0);
        }
        else
        {
            // In any other layout, step back one page.
            OpenPageAt(currentPageIndex - 1);
        }

        // Tested after the page change, so it fires when the page now open is the custom troop
        // list.
        if (CurrentPageID == "selectCustomTroopsList" && backFromTroopSettingHandler != null)
        {
            backFromTroopSettingHandler(this, EventArgs.Empty);
        }

        if (currentPageIndex == 0)
        {
            backButton.gameObject.SetActive(false);
        }

        // Labels, the tip and button enabling are recomputed for the page now open.
        CheckTip();
    }

    /// <summary>
    /// Next Button ClickHandler
    /// </summary>
    private void Next()
    {
        // From the type page, the page list is rebuilt for the chosen type with the type page kept
        // at 0 so Back can return to it. NextPart then opens index 1.
        if (CurrentPageID == "selectMarchType")
        {
            clearPage();
            // Spy needs only the troop page, so march replaces next at once.
            if (SelectMarchTypeContent.selected == MarchType.SPY)
            {
                marchButton.gameObject.SetActive(true);
                nextButton.gameObject.SetActive(false);
                AddPageAt(0, "selectMarchType", selectMarchType.gameObject);
                AddPageAt(1, "selectTroopList", selectTroopsList.gameObject);
            }
            else if (SelectMarchTypeContent.selected == MarchType.ATTACK)
            {
                marchButton.gameObject.SetActive(false);
                nextButton.gameObject.SetActive(true);
                AddPageAt(0, "selectMarchType", selectMarchType.gameObject);
                AddPageAt(1, "selectCustomTroopsList", selectCustomTroopsList.gameObject);
                AddPageAt(2, "selectGeneralList", selectGeneralList.gameObject);
                AddPageAt(3, "selectDragonList", selectDragonList.gameObject);
                AddPageAt(4, "selectTroopList", selectTroopsList.gameObject);
                AddPageAt(5, "selectBoostList", selectBoostList.gameObject);
            }
            else if (SelectMarchTypeContent.selected == MarchType.REINFORCE)
            {
                marchButton.gameObject.SetActive(false);
                nextButton.gameObject.SetActive(true);
                AddPageAt(0, "selectMarchType", selectMarchType.gameObject);
                AddPageAt(1, "selectGeneralList", selectGeneralList.gameObject);
                AddPageAt(2, "selectTroopList", selectTroopsList.gameObject);
                AddPageAt(3, "selectBoostList", selectBoostList.gameObject);
            }
            // Reloaded for every rebuilt layout, whether or not the custom troop page is part of
            // it.
            selectCustomTroopsList.tvCustomTroops.ReloadData();
        }
        else if (CurrentPageID == "selectCustomTroopsList")
        {
            // Leaving the custom troop page during an attack resets the dragon selection before
            // the general page opens.
            if (SelectMarchTypeContent.selected == MarchType.ATTACK)
            {
                selectDragonList.Reset();
            }
        }
        else if (CurrentPageID == "selectGeneralList")
        {
            // Without a general, the step stops with a warning and the page stays put. CheckTip
            // also disables next in this state.
            if (selectGeneralList.General == null)
            {
                ConfirmationVO vo = new ConfirmationVO(DI18n.T("confirm.no-selected-general.description"), DI18n.T("common.warning"), true, ConfirmationVO.CONFIRM_BIT);
                popupWarning(this, new MarchEventArgs(vo));
                return;
            }
            // For reinforce the next page is troops, so the march button takes over there.
            if (SelectMarchTypeContent.selected == MarchType.REINFORCE)
            {
                marchButton.gameObject.SetActive(true);
                nextButton.gameObject.SetActive(false);
            }
            // With the assistant switch on, a general that can take assistants but has a 0 id in
            // its assistant list stops here. GeneralAttention receives NextPart so the step can
            // continue after the warning.
            if (GeneralProxy.Instance.IsAssistantSwitch &&
                selectGeneralList.General.IsNotCapacitateAssistant == false &&
                selectGeneralList.General.assistantSnap_List.Contains(0))
            {
                GeneralAttention(NextPart, DI18n.T("assistantgeneral.empty.tips"),
                    MarchMediator.WarnPoint.GeneralEmptyWarn);
                return;
            }
        }
        else if (CurrentPageID == "selectDragonList")
        {
            // From the dragon page onward the march button takes over. On the troop page it
            // advances to a following boost page, as described in March.
            marchButton.gameObject.SetActive(true);
            nextButton.gameObject.SetActive(false);
        }
        // Shared end of every branch that did not return. It is also the continuation passed to
        // GeneralAttention.
        NextPart();
    }

    private void NextPart()
    {
        // The label key is "common." followed by the selected march type.
        marchButtonLabel.text = DI18n.T("common." + SelectMarchTypeContent.selected);
        if (MarchType.PVP == SelectMarchTypeContent.selected || MarchType.WALL_DEFENSE == SelectMarchTypeContent.selected)
        {
            // PVP and wall defense replace that text with the OK text, written through the
            // button's child named "Label".
            marchButton.transform.Find("Label").GetComponent<UILabel>().text = DI18n.T("common.ok");
        }
        OpenPageAt(currentPageIndex + 1);
        // Back is shown here unconditionally; CheckTip hides it again if the new page is the
        // custom troop list.
        backButton.gameObject.SetActive(true);
        CheckTip();
    }
    /// <summary>
    /// March Button ClickHandler
    /// </summary>
    protected virtual void March()
    {
        // Checks run in order and the first match wins. For PVP on the troop page, troop might is
        // compared with the arena power limit: might 1200 against a limit of 1000 warns, and an
        // equal value passes.
        if (CurrentPageID == "selectTroopList" && SelectMarchTypeContent.selected == MarchType.PVP)
        {
            if (selectTroopsList.TroopsMight > ArenaProxy.Instance.GetPowerLimit())
            {
                ConfirmationVO vo = new ConfirmationVO(DI18n.T("confirm.attack-cannot-exceed-maxmight.description"), DI18n.T("common.warning"), true, ConfirmationVO.CONFIRM_BIT);
                popupWarning(this, new MarchEventArgs(vo));
            }
            else
            {
                pvpHandler(this, EventArgs.Empty);
            }
        }
        else if (UsingCustomTroop)
        {
            marchHandler(this, EventArgs.Empty);
        }
        else if (selectTroopsList.TroopsTotal == 0)
        {
            ConfirmationVO vo = new ConfirmationVO(DI18n.T("confirm.no-selected-troops.description"), DI18n.T("common.warning"), true, ConfirmationVO.CONFIRM_BIT);
            popupWarning(this, new MarchEventArgs(vo));
        }
        else if (selectTroopsList.TroopsTotal > CityProxy.instance.Get_MarchMaxTroops(selectTroopsList.General))
        {
            ConfirmationVO vo = new ConfirmationVO(DI18n.T("confirm.attack-cannot-exceed-maximum.description"), DI18n.T("common.warning"), true, ConfirmationVO.CONFIRM_BIT);
            popupWarning(this, new MarchEventArgs(vo));
        }
        else if (SelectMarchTypeContent.selected == MarchType.WALL_DEFENSE)
        {
            wallDefenseHandler(this, EventArgs.Empty);
        }
        else if (SelectMarchTypeContent.selected == MarchType.TROOP_SAVING
            || SelectMarchTypeContent.selected == MarchType.TROOP_UPDATING) // 编辑部队和保存部队
        {
            troopSavingHandler(this, EventArgs.Empty);
        }
        else if (SelectMarchTypeContent.selected != MarchType.SPY
            && SelectMarchTypeContent.selected != MarchType.PVP
            && SelectMarchTypeContent.selected != MarchType.WALL_DEFENSE
            && CurrentPageID == "selectTroopList"
            && currentPageIndex + 1 < pages.Count)
        {
            OpenPageAt(currentPageIndex + 1);
        }
        else
        {
            // Before marching, each assistant of the chosen general is looked up. Ids with no
            // general are skipped, and an assistant already marched or busy in an AvA march blocks
            // the march with a warning.
            if (selectGeneralList.General != null && selectGeneralList.General.IsNotCapacitateAssistant == false)
            {

                Dictionary<string, object> contentsDic = new Dictionary<string, object>();
                for (int i = 0; i < selectGeneralList.General.assistantSnap_List.Count; i++)
                {
                    GeneralVO items = GeneralProxy.Instance.GetGeneralById(selectGeneralList.General.assistantSnap_List[i]);

                    if (items == null)
                    {
                        continue;
                    }

                    if (items.is_marched || IsGeneralBusyInAvA(items.id))
                    {
                        // Fills the "notice" parameter of the localized message.
                        contentsDic["notice"] = DI18n.T("dialogs.general.assistant.button");
                        ConfirmationVO vo = new ConfirmationVO(DI18n.T("dialogs.notmeettheconditions.popupnotic", contentsDic), DI18n.T("common.warning"), true, ConfirmationVO.CONFIRM_BIT);
                        popupWarning(this, new MarchEventArgs(vo));
                        return;
                    }

                }

            }
            marchHandler(this, EventArgs.Empty);
        }

    }

    /// <summary>
    /// Shortcut layout with the custom troop page and the boost page, opened straight at the boost
    /// page with march shown. UsingCustomTroop becomes true, so Back later rebuilds the full flow.
    /// </summary>
    public void selectTroopAndMarch()
    {
        clearPage();
        AddPageAt(0, "selectCustomTroopsList", selectCustomTroopsList.gameObject);
        AddPageAt(1, "selectBoostList", selectBoostList.gameObject);
        OpenPageAt(1);
        marchButtonLabel.text = DI18n.T("common." + SelectMarchTypeContent.selected);
        backButton.gameObject.SetActive(true);
        nextButton.gameObject.SetActive(false);
        marchButton.gameObject.SetActive(true);

        CheckTip();
    }

    /// <summary>
    /// Attack layout without the type page, in the same order as Back's rebuild. Being virtual, it
    /// can be replaced by a derived class.
    /// </summary>
    protected virtual void setPage_Attack()
    {
        AddPageAt(0, "selectCustomTroopsList", selectCustomTroopsList.gameObject);
        AddPageAt(1, "selectGeneralList", selectGeneralList.gameObject);
        AddPageAt(2, "selectDragonList", selectDragonList.gameObject);
        AddPageAt(3, "selectTroopList", selectTroopsList.gameObject);
        AddPageAt(4, "selectBoostList", selectBoostList.gameObject);
    }

    /// <summary>
    /// For attack only, sets up general, dragon and troops with no boost page, so March on the
    /// troop page sends the march. Other types keep their pages but still get the label and tip
    /// refresh.
    /// </summary>
    public void SetAttackPageForWorldBoss()
    {
        if (SelectMarchTypeContent.selected == MarchType.ATTACK)
        {
            clearPage();
            AddPageAt(0, "selectGeneralList", selectGeneralList.gameObject);
            AddPageAt(1, "selectDragonList", selectDragonList.gameObject);
            AddPageAt(2, "selectTroopList", selectTroopsList.gameObject);
            backButton.gameObject.SetActive(false);
            OpenPageAt(0);
        }

        marchButton.transform.Find("Label").GetComponent<UILabel>().text = DI18n.T("common." + SelectMarchTypeContent.selected);
        CheckTip();
    }


    /// <summary>
    /// Builds the layout for a preset march type without the type page and opens its first page. A
    /// type with no branch here keeps the current pages but still gets the label and tip refresh.
    /// </summary>
    public void setPage()
    {
        if (SelectMarchTypeContent.selected == MarchType.ATTACK)
        {
            clearPage();
            setPage_Attack();
            OpenPageAt(0);
        }
        else if (SelectMarchTypeContent.selected == MarchType.REINFORCE)
        {
            clearPage();
            AddPageAt(0, "selectGeneralList", selectGeneralList.gameObject);
            AddPageAt(1, "selectTroopList", selectTroopsList.gameObject);
            AddPageAt(2, "selectBoostList", selectBoostList.gameObject);
            OpenPageAt(0);
        }
        else if (SelectMarchTypeContent.selected == MarchType.SPY)
        {
            // Spy has a single troop page, so back and next are hidden and only march shows.
            clearPage();
            AddPageAt(0, "selectTroopList", selectTroopsList.gameObject);
            backButton.gameObject.SetActive(false);
            nextButton.gameObject.SetActive(false);
            marchButton.gameObject.SetActive(true);
            OpenPageAt(0);
        }
        else if (MarchType.PVP == SelectMarchTypeContent.selected)
        {
            clearPage();
            AddPageAt(0, "selectGeneralList", selectGeneralList.gameObject);
            AddPageAt(1, "selectDragonList", selectDragonList.gameObject);
            AddPageAt(2, "selectTroopList", selectTroopsList.gameObject);
            OpenPageAt(0);
        }
        else if (MarchType.WALL_DEFENSE == SelectMarchTypeContent.selected)
        {
            clearPage();
            AddPageAt(0, "selectGeneralList", selectGeneralList.gameObject);
            AddPageAt(1, "selectDragonList", selectDragonList.gameObject);
            AddPageAt(2, "selectTroopList", selectTroopsList.gameObject);
            OpenPageAt(0);
        }
        marchButton.transform.Find("Label").GetComponent<UILabel>().text = DI18n.T("common." + SelectMarchTypeContent.selected);
        CheckTip();
    }

    /// <summary>
    /// Empties only the page list; the sub-page instances stay in their fields for the next layout.
    /// </summary>
    private void clearPage()
    {
        pages.Clear();
    }

    private void Init()
    {
        selectMarchType.transform.parent = this.transform;
        selectGeneralList.transform.parent = this.transform;
        selectDragonList.transform.parent = this.transform;
        selectBoostList.transform.parent = this.transform;
        selectTroopsList.transform.parent = this.transform;
        selectCustomTroopsList.transform.parent = this.transform;

        // Parks each page far outside the clip window.
        selectMarchType.transform.localPosition = new Vector3(10000, 0, 0);
        selectGeneralList.transform.localPosition = new Vector3(10000, 0, 0);
        selectDragonList.transform.localPosition = new Vector3(10000, 0, 0);
        selectBoostList.transform.localPosition = new Vector3(10000, 0, 0);
        selectTroopsList.transform.localPosition = new Vector3(10000, 0, 0);
        selectCustomTroopsList.transform.localPosition = new Vector3(10000, 0, 0);
    }

    /// <summary>
    /// Attack hook for the general page. Back shows only past index 0, so in the world boss layout,
    /// where the general page is first, it stays hidden.
    /// </summary>
    protected virtual void CheckTip_Attack()
    {
        nextButtonLabel.text = DI18n.T("common.next");
        backButton.gameObject.SetActive(currentPageIndex > 0);
    }

    /// <summary>
    /// Hides the tip and enables both buttons, then sets labels by page. The second block turns the
    /// tip on and disables buttons when the page's selection is missing.
    /// </summary>
    public void CheckTip()
    {
        bottomTip.gameObject.SetActive(false);

        nextButton.isEnabled = true;
        marchButton.isEnabled = true;

        if (CurrentPageID == "selectMarchType")
        {
            backButton.gameObject.SetActive(false);
            nextButtonLabel.text = DI18n.T("common.next");
        }
        else if (CurrentPageID == "selectCustomTroopsList")
        {
            nextButtonLabel.text = DI18n.T("common.skip");
            marchButton.gameObject.SetActive(false);
            nextButton.gameObject.SetActive(true);
            backButton.gameObject.SetActive(false);
        }
        else if ((SelectMarchTypeContent.selected == MarchType.TROOP_SAVING || SelectMarchTypeContent.selected == MarchType.TROOP_UPDATING) && CurrentPageID == "selectGeneralList") // 保存部队
        {
            nextButtonLabel.text = DI18n.T("common.next");
            backButton.gameObject.SetActive(true);
        }
        else if (SelectMarchTypeContent.selected == MarchType.ATTACK && CurrentPageID == "selectGeneralList")
        {
            CheckTip_Attack();
        }
        else
        {
            nextButtonLabel.text = DI18n.T("common.next");
        }

        if (CurrentPageID == "selectGeneralList")
        {
            if (selectGeneralList.General == null)
            {
                bottomTip.gameObject.SetActive(true);
                bottomTip.text = DI18n.T("confirm.no-selected-general.description");
                nextButton.isEnabled = false;
            }
        }
        else if (CurrentPageID == "selectTroopList")
        {
            // A warning from the troop list disables both next and march.
            if (selectTroopsList.hasWarning)
            {
                bottomTip.gameObject.SetActive(true);
                bottomTip.text = DI18n.T("confirm.no-selected-troops.description");
                nextButton.isEnabled = false;
                marchButton.isEnabled = false;
            }
        }
    }

    /// <summary>
    /// Calls the page's BeforeOpen before the base switch. A SwapPanelSubPage component takes
    /// precedence, then a DScrollList that implements ISwapPanelSubPage; a page with neither opens
    /// without the call.
    /// </summary>
    public override void OpenPageAt(int index, object data = null, bool playAnimation = true, bool goForward = true)
    {

        GameObject content = pages[index].Content;
        SwapPanelSubPage swapPanelSubPage = content.GetComponent<SwapPanelSubPage>();
        DScrollList scrollList = content.GetComponent<DScrollList>();
        if (swapPanelSubPage != null)
        {
            swapPanelSubPage.BeforeOpen();
        }
        else if (scrollList != null && scrollList is ISwapPanelSubPage)
        {
            (scrollList as ISwapPanelSubPage).BeforeOpen();
        }

        base.OpenPageAt(index, data, playAnimation, goForward);
    }

    /// <summary>
    /// Returns true when the id leads an AvA march or appears in the assistant list of a march's
    /// leading general. Returns false when the proxy, its battle delegate or the march list is
    /// absent. Example: for one march led by 7 with assistants [12], asking for 12 returns true.
    /// </summary>
    public bool IsGeneralBusyInAvA(int generalId)
    {
        AvAProxy avaProxy = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;
        List<AvABattleDelegate.AvAMarch> avaMarchList = null;

        if (avaProxy != null && avaProxy.BattleDelegate != null)
        {
            avaMarchList = avaProxy.BattleDelegate.AvAMarches;
            if (avaMarchList != null)
            {
                for (int i = 0; i < avaMarchList.Count; i++)
                {
                    if (avaMarchList[i].general_id == generalId)
                    {
                        return true;
                    }
                    else
                    {
                        GeneralVO general = GeneralProxy.Instance.GetGeneralById(avaMarchList[i].general_id);
                        if (general != null)
                        {
                            if (general.assistantGeneralList.Contains(generalId))
                            {
                                return true;
                            }
                        }

                    }

                }
            }
        }

        return false;
    }
}

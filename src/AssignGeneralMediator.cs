/*
 * Manages the slots where generals are assigned, inside the general dialog. On
 * GENERAL_DIALOG_OPENED it caches the dialog and the proxy, subscribes to page switches and sets
 * the slot-count badge on the assign tab button. When the assign page opens, Init wires each slot
 * and draws it. An icon click opens the general list in single-select mode, and the chosen general
 * goes to GeneralProxy.AssignGeneral. A dismiss click goes to UnassignGeneral. On a successful
 * server answer the slot is redrawn and the badge is refreshed. GENERAL_DIALOG_CLOSED nulls every
 * cached reference, so the server callbacks check generalDialog before touching the UI.
 */
#region

using System;
using System.Collections.Generic;
using PureMVC.Interfaces;
using PureMVC.Patterns;

#endregion

public class AssignGeneralMediator : Mediator
{
    #region constants & readonlys

    public new const string NAME = "assignGeneralMediator";

    #endregion

    #region variables

    private GeneralDialog generalDialog;
    private GeneralProxy generalProxy;
    /// <summary>
    /// Holds the general picked in the list for the latest assign request, and is reset to null
    /// when the list returns nothing.
    /// </summary>
    private GeneralVO assignGeneralVO;
    /// <summary>
    /// The last slot clicked. The assign and dismiss callbacks use the slot captured when the
    /// request was sent.
    /// </summary>
    private AssignGeneralItem clickItem;

    #endregion

    #region methods

    public AssignGeneralMediator() : base(AssignGeneralMediator.NAME)
    {
    }

    public override void OnRegister()
    {
        base.OnRegister();
    }

    #endregion

    #region properties

    /// <summary>
    /// Gives null while no dialog is cached, between GENERAL_DIALOG_CLOSED and the next
    /// GENERAL_DIALOG_OPENED.
    /// </summary>
    private AssignGeneralPage assignGeneralPage
    {
        get
        {
            return this.generalDialog != null ? this.generalDialog.assignGeneralPage : null;
        }
    }

    #endregion

    #region notifications

    public override IList<string> ListNotificationInterests()
    {
        IList<string> interests = base.ListNotificationInterests();
        interests.Add(NotificationConstants.GENERAL_DIALOG_OPENED);
        interests.Add(NotificationConstants.GENERAL_DIALOG_CLOSED);
        interests.Add(NotificationConstants.SHOW_GACHA_FREE_TIMES);
        return interests;
    }

    public override void HandleNotification(INotification notification)
    {
        base.HandleNotification(notification);
        switch (notification.Name)
        {
            case NotificationConstants.GENERAL_DIALOG_OPENED:
                // The proxy is fetched again on each open because the close handler clears it. The
                // badge update just below needs it.
                this.generalProxy = Facade.RetrieveProxy(GeneralProxy.NAME) as GeneralProxy;
                this.generalDialog = notification.Body as GeneralDialog;
                // A handler is added on every open notification, and the close branch does not
                // remove it.
                this.generalDialog.PageOpened += this.HandleGeneralDialogPageOpened;
                //初始化面板数字
                (this.generalDialog.buttonList.buttonList[(int)GeneralConsts.GeneralDialogButtonStatus.ASSIGNGENERAL] as TabGeneralImageButton).UpdateNumber(this.generalProxy.GetGeneralSlotNum());
                break;

            case NotificationConstants.GENERAL_DIALOG_CLOSED:
                this.generalDialog = null;
                this.generalProxy = null;
                this.assignGeneralVO = null;
                this.clickItem = null;
                break;

            // The badge is refreshed only while a dialog is cached, because this notification can
            // arrive while the dialog is closed.
            case NotificationConstants.SHOW_GACHA_FREE_TIMES:
                //刷新面板数字
                if (this.generalDialog != null)
                {
                	(this.generalDialog.buttonList.buttonList[(int)GeneralConsts.GeneralDialogButtonStatus.ASSIGNGENERAL] as TabGeneralImageButton).UpdateNumber(this.generalProxy.GetGeneralSlotNum());
                }
                break;
        }
    }

    /// <summary>
    /// Opens the detail dialog for one general, with the upgrade and merge options turned on.
    /// </summary>
    private void PopupGeneralDetail(GeneralVO vo)
    {
        DialogsProxy dialogsProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
        dialogsProxy.OpenDialog(DialogConstants.GENERAL_DETAIL,new GeneralDetail.OpenRequest{ hasUpgradeAndMerge = true, general = vo});
    }

    //event
    private void HandleGeneralDialogPageOpened(object sender, UIPageDataContainer.PageOpenedEventArgs e)
    {
        // Only the assign page triggers a rebuild. Other page IDs are ignored here.
        if (e.PageID == GeneralDialog.ASSIGN_GENERAL_ID)
        {
            this.Init();
            // Runs after Init, so the border update sees slots that are already filled.
            assignGeneralPage.UpdateBoader();
        }
    }

    private void Init()
    {
        // The page is initialised before the loop, which indexes assignItem by slot position.
        assignGeneralPage.InitAssignGeneralPage();

        // assignItem and generalProxy.slots share the index 0 to slots.Length - 1.
        // Every slot gets its handlers, but only occupied slots are drawn here.
        for (int i = 0; i < this.generalProxy.slots.Length; i++)
        {
            this.assignGeneralPage.assignItem[i].ClickGeneralIconHandler = this.SelectGeneralHandler;
            this.assignGeneralPage.assignItem[i].ClickDismissBtnHandler = this.DismissGeneralHandler;
            if (this.generalProxy.slots[i] != null)
            {
                this.UpdateAssignItem(this.assignGeneralPage.assignItem[i], this.generalProxy.slots[i]);
            }          
        }
    }

    /// <summary>
    /// Passes the list a one-element source holding the clicked slot's current general, which is
    /// null after a dismiss, together with the slot ID. It records the assign page ID in poolList
    /// before switching to the general list page. selectResultHandler receives whatever the list
    /// returns.
    /// </summary>
    private void OpenGeneralList(bool multi, GeneralList.SelectResultHandler selectResultHandler)
    {
        var generals = new List<GeneralVO>();
        generals.Add(clickItem.GVO);
        this.generalDialog.generalList.SetSource(
            GeneralDialog.ASSIGN_GENERAL_ID,
            multi,
            selectResultHandler, null,generals,clickItem.SLOT_ID);
        this.generalDialog.poolList.Add(GeneralDialog.ASSIGN_GENERAL_ID);
        this.generalDialog.OpenPage(GeneralDialog.GENERAL_LIST_ID);
    }

    /// <summary>
    /// Reads the slot from the sender. It sends the slot ID and the slot's current general ID to
    /// UnassignGeneral and clears that slot only when the server reports success.
    /// </summary>
    public void DismissGeneralHandler(System.Object sender, EventArgs e)
    {
        clickItem = (sender as AssignGeneralItem);
        Debuger.LogWarning("name is" + clickItem.SLOT_ID);
        // The slot is copied into a local so that the callback clears the slot this request was
        // made for, even if clickItem changes before the answer arrives.
        AssignGeneralItem requestItem = clickItem;
        generalProxy.UnassignGeneral(clickItem.SLOT_ID, clickItem.GVO.id, new Action<Boolean>(delegate(Boolean success) 
        {
            if (success)
            {
                if (this.generalDialog != null)
                {
                    UpdateAssignItem(requestItem, null);
                }
                //刷新面板数字
                if (this.generalDialog != null)
                {
                	(this.generalDialog.buttonList.buttonList[(int)GeneralConsts.GeneralDialogButtonStatus.ASSIGNGENERAL] as TabGeneralImageButton).UpdateNumber(this.generalProxy.GetGeneralSlotNum());
                }
            }
        }));
    }

    /// <summary>
    /// Opens the general list for the clicked slot. Only the first general of a non-empty result is
    /// assigned. A null or empty result sends no request.
    /// </summary>
    public void SelectGeneralHandler(System.Object sender, EventArgs e)
    {
        clickItem = (sender as AssignGeneralItem);
        Debuger.LogWarning("name is"+clickItem.SLOT_ID);
        this.OpenGeneralList(false, delegate(List<GeneralVO> generalList)
        {
            if (generalList!=null&&generalList.Count > 0)
            {
                assignGeneralVO = generalList[0];
                // Locals pin the slot and the general of this request, so a later click that
                // overwrites clickItem or assignGeneralVO does not change what the callback draws.
                AssignGeneralItem requestItem = clickItem;
                GeneralVO requestVO = assignGeneralVO;
                generalProxy.AssignGeneral(clickItem.SLOT_ID, assignGeneralVO.id, new Action<Boolean>(delegate(Boolean success) 
                {
                    //向服务端发送装配、卸下将领请求成功后，界面显示
                    if (success)
                    {
                        if (this.generalDialog != null)
                        {
                            UpdateAssignItem(requestItem, requestVO);
                        }
                        //刷新面板数字
                        if (this.generalDialog != null)
                        {
                        	(this.generalDialog.buttonList.buttonList[(int)GeneralConsts.GeneralDialogButtonStatus.ASSIGNGENERAL] as TabGeneralImageButton).UpdateNumber(this.generalProxy.GetGeneralSlotNum());
                        }
                    }
                })); 
            }
            else
            {
                assignGeneralVO = null;
            }
        }
        );

    }

    /// <summary>
    /// Draws one slot: vo set to null shows the empty-slot icon and hides the skills and the
    /// dismiss button. Otherwise it binds the general, shows the dismiss button and fills one
    /// property row for each unlocked skill. Both paths re-lay out the item and then the page's
    /// content list.
    /// </summary>
    private void UpdateAssignItem(AssignGeneralItem item, GeneralVO vo)
    {
        if (vo == null)
        {
            Debuger.LogWarning("empty data!!");
            item.GVO = null;
            item.mainSlot.ClearData();

            item.iconInfo.gameObject.SetActive(true);

            foreach (UnityEngine.GameObject obj in item.propertygroup)
            {
                obj.SetActive(false);
            }

            item.dismissBtn.gameObject.SetActive(false);
        }
        else
        {
            item.GVO = vo;
            item.mainSlot.SetData(vo, false);

            item.iconInfo.gameObject.SetActive(false);

            // All rows are hidden first, so rows beyond the unlocked skill count stay hidden.
            foreach (UnityEngine.GameObject obj in item.propertygroup)
            {
                obj.SetActive(false);
            }

            int j = vo.skills.Count;

            // propertyCount moves forward only for unlocked skills, including upgrade skills whose
            // row stays hidden. Example: level 5 with skills A (unlock 1), B (unlock 10) and C
            // (upgrade, unlock 1). A fills row 0, B is skipped and C hides row 1, so propertyCount
            // ends at 2.
            for (int i = 0, propertyCount = 0; i < j; i++)
            {
                //判断技能是否解锁
                if (vo.level < vo.skills[i].unlockLevel)
                {
                    continue;
                }

                //合并技能不显示
                if (vo.skills[i].template.category == GeneralConsts.SkillCategory.skillupgrade.ToString())
                {
                    item.propertygroup[propertyCount].SetActive(false);
                }
                else
                {
                    item.propertygroup[propertyCount].SetActive(true);

                    UILabel propertyInfoText = item.propertygroup[propertyCount].transform.FindChild("propertyInfo").GetComponentInChildren<UILabel>();
                    propertyInfoText.text = vo.skills[i].name;

                    UILabel numInfoText = item.propertygroup[propertyCount].transform.FindChild("numInfo").GetComponentInChildren<UILabel>();
                    numInfoText.text = vo.skills[i].boost_string;
                }

                propertyCount++;
            }

            item.dismissBtn.gameObject.SetActive(true);
        }

        item.AutoLayout();
        // The content list is laid out after the item, so it picks up the item's new size.
        assignGeneralPage.contentList.ItemsAutoLayout();
    }

    #endregion
}

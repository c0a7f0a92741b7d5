/*
 * Drives the alliance pending-requests panel. Awake hides the reject, approve and select-all
 * controls and fills every label with text looked up through DI18n.T. UpdateContent picks between
 * the table header and the empty-list tip using the player's alliance unapproved_members_size, not
 * the list it receives. Edit moves the table and the action buttons in and out of edit mode, and
 * DisplayContent forces the normal state back. Approve, Reject and Back forward to delegates that
 * the owner assigns.
 */
using UnityEngine;
using System.Collections.Generic;

public class AlliancePendingRequest : MonoBehaviour
{
    public TableView       tableView;
    public UIImageButton   rejectButton;
    public UIImageButton   approveButton;
    public UIImageButton   editButton;
    public UICheckbox      checkBox;

    public UILabel         title;
    public UILabel         name;
    public UILabel         power;
    public UILabel         rejectButtonLabel;
    public UILabel         approveButtonLabel;
    public UILabel         tip;
    public GameObject      line;

    public ApproveHandler      approveHandler;
    public RejectHandler       rejectHandler;
    public BackHandler         backHandler;

    public AlliancePendingRequestListItem pendingRequestListItemTemplate;
    public TableViewItemMore              ItemMoreTemplate;

    public delegate void ApproveHandler();
    public delegate void RejectHandler();
    public delegate void BackHandler();

    /// <summary>
    /// The action buttons and the select-all checkbox start hidden, and only Edit shows the reject
    /// and approve buttons again.
    /// </summary>
    private void Awake()
    {
        rejectButton.gameObject.SetActive(false);
        approveButton.gameObject.SetActive(false);
        checkBox.gameObject.SetActive(false);

        title.text          = PrivetorUtilities.DI18n.T("dialogs.alliance.pending");

        name.text           = PrivetorUtilities.DI18n.T("common.name");

        power.text          = PrivetorUtilities.DI18n.T("common.power");

        rejectButtonLabel.text = PrivetorUtilities.DI18n.T("common.reject");

        approveButtonLabel.text = PrivetorUtilities.DI18n.T("common.approve");

        tip.text = PrivetorUtilities.DI18n.T("dialogs.alliance.no-pending");
    }

    public void DisplayContent()
    {
        // Returns to the same state as the cancel branch of Edit. The label must end up with the
        // common.edit text, because Edit compares against exactly that string to decide which way
        // to switch.
        editButton.transform.Find("Label").GetComponent<UILabel>().text = PrivetorUtilities.DI18n.T("common.edit");
        tableView.QuitEditMod();
        rejectButton.gameObject.SetActive(false);
        approveButton.gameObject.SetActive(false);
        checkBox.gameObject.SetActive(false);
    }

    public void UpdateContent(List<AllianceMemberVO> list)
    {
        // With a count of zero the tip replaces the header and the edit button. The reject and
        // approve buttons are also hidden, so they cannot stay visible from an earlier edit mode.
        if (PlayerProxy.Instance.PlayerVO.alliance.unapproved_members_size > 0)
        {
            tip.gameObject.SetActive(false);
            editButton.gameObject.SetActive(true);
            name.gameObject.SetActive(true);
            power.gameObject.SetActive(true);
            line.SetActive(true);
        }
        else
        {
            tip.gameObject.SetActive(true);
            editButton.gameObject.SetActive(false);
            name.gameObject.SetActive(false);
            power.gameObject.SetActive(false);
            line.SetActive(false);
            rejectButton.gameObject.SetActive(false);
            approveButton.gameObject.SetActive(false);
        }
    }

    void Edit()
    {
        // The current mode is held only in the button label. If the label shows the edit text, the
        // table enters edit mode and the label switches to cancel; any other text takes the leave
        // branch. Writing some third text to this label would make every later press leave edit
        // mode.
        string s = editButton.transform.Find("Label").GetComponent<UILabel>().text;
        if (s == PrivetorUtilities.DI18n.T("common.edit"))
        {
            editButton.transform.Find("Label").GetComponent<UILabel>().text = PrivetorUtilities.DI18n.T("common.cancel");
            tableView.EnterEditMod();
            rejectButton.gameObject.SetActive(true);
            approveButton.gameObject.SetActive(true);
        }
        else
        {
            editButton.transform.Find("Label").GetComponent<UILabel>().text = PrivetorUtilities.DI18n.T("common.edit");
            tableView.QuitEditMod();
            rejectButton.gameObject.SetActive(false);
            approveButton.gameObject.SetActive(false);
            checkBox.gameObject.SetActive(false);
        }
    }

    void Approve()
    {
        // approveHandler must be assigned before the approve button is pressed, since it is called
        // without a check; the same holds for rejectHandler and backHandler below.
        approveHandler();
    }

    void Reject()
    {
        rejectHandler();
    }

    void AllCheck()
    {
        if (checkBox.isChecked)
        {
        }
    }

    void Back()
    {
        backHandler();
    }
}

/*
 * Lists the members holding one alliance role and lets permitted viewers add to it or edit it.
 * Awake sets the fixed captions. UpdateContent retitles the panel for a role key, leaves edit
 * mode, and shows either the column headers or an empty-role tip. It then reloads the table and
 * finally decides whether add and edit show. Edit uses the edit button's own label text to tell
 * whether the table is in edit mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PrivetorUtilities;

public class AllianceOfficersMemberList : MonoBehaviour {

    public TableView tableView;
    public AllianceOfficersMemberListItem itemTemplate;
    public TableViewItemMore itemMoreTemplate;

    public UIImageButton addButton;
    public UIImageButton editButton;
    public UILabel memberCount;
    public UILabel addButtonLabel;
    public UILabel name;
    public UILabel power;
    public UILabel title;
    public UILabel tip;
    public GameObject tipContainer;
    public GameObject line;

    public delegate void AddCallBack(string s);
    public AddCallBack clickAddButtonHandler;

    public string key;

    public UIImageButton backButton;
    public delegate void BackHandler();
    public BackHandler backHandler;

    void Awake()
    {
        this.title.text = DI18n.T("dialogs.alliance.alliance-officer-member");
        this.name.text = DI18n.T("common.name");
        this.power.text = DI18n.T("common.power");
        this.addButtonLabel.text = DI18n.T("common.add");
    }

    public void UpdateContent(string key)
    {
        this.title.text = DI18n.T("alliances.role." + key.ToLower() + "s");

        Dictionary<string, object> param = new Dictionary<string, object>();
        param["role"] = DI18n.T("alliances.role." + key.ToLower() + "s");
        this.tip.text = DI18n.T("dialogs.alliance.no-alliance-officer-member-tip", param);
        this.editButton.transform.Find("Label").GetComponent<UILabel>().text = DI18n.T("common.edit");
        // Leaving edit mode here matches the label just reset to the edit caption, which Edit
        // reads as its state.
        this.tableView.QuitEditMod();
        this.key = key;
        List<AllianceMemberVO> members = PlayerProxy.Instance.PlayerVO.alliance.GetSpecialPostList(key);
        this.memberCount.text = DI18n.T("dialogs.alliance.members") + ": " + members.Count;
        if (members.Count > 0)
        {
            this.tipContainer.SetActive(false);
            this.name.gameObject.SetActive(true);
            this.power.gameObject.SetActive(true);
            this.line.SetActive(true);
        }
        else
        {
            this.tipContainer.SetActive(true);
            // Showing edit here has no lasting effect: the role check below runs later and always
            // hides edit when the role has no members.
            this.editButton.gameObject.SetActive(true);
            this.name.gameObject.SetActive(false);
            this.power.gameObject.SetActive(false);
            this.line.SetActive(false);
        }

        this.tableView.ReloadData();
        // Vassal viewers, and the vassal and overlord roles themselves, get neither add nor edit.
        if (PlayerProxy.Instance.PlayerVO.alliance_role == "vassal" || key == "vassal" || key == "overlord")
        {
            this.editButton.gameObject.SetActive(false);
            this.addButton.gameObject.SetActive(false);
        }
        else
        {
            this.editButton.gameObject.SetActive(true);
            this.addButton.gameObject.SetActive(true);
            if (members.Count == 0)
            {
                this.editButton.gameObject.SetActive(false);
            }
        }
    }

    void AddHandler()
    {
        clickAddButtonHandler(this.key);
    }

    void Edit()
    {
        string label = this.editButton.transform.Find("Label").GetComponent<UILabel>().text;
        // The label doubles as the mode flag. The edit caption means the table is not in edit
        // mode, so a click enters edit mode and relabels the button cancel. Any other text makes a
        // click leave edit mode.
        if (label == DI18n.T("common.edit"))
        {        
            this.editButton.transform.Find("Label").GetComponent<UILabel>().text = DI18n.T("common.cancel");
            this.tableView.EnterEditMod();
        }
        else
        { 
			this.editButton.transform.Find("Label").GetComponent<UILabel>().text = DI18n.T("common.edit");
            this.tableView.QuitEditMod();
        }
    }

    void Back()
    {
        backHandler();
    }
}

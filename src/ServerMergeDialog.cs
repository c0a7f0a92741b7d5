/*
 * Dialog asking whether to join the merged realm. JoinNewRealm and DonnotJoinNewRealm raise
 * agreeHandler and disagreeHandler with null args. Awake creates a ServerMergeDetailHelp page
 * under helpRoot and hides it, and OnHelpClicked shows it. Show opens the dialog as
 * ServerMerge_DLG through the dialogs proxy.
 */
using UnityEngine;
using System;

public class ServerMergeDialog : MonoBehaviour {
    public TableView bonusTable;
    public ShopItemDetailsDoubleItem bonusItemTemplate;

    public TableView userTable;
    public UserInfoItem userItemTemplate;

    public UILabel userLbl;
    public ServerMergeDetailHelp help;
    public GameObject helpRoot;
    public GameObject helpTemplate;
    public event EventHandler agreeHandler;
    public event EventHandler disagreeHandler;

    public void Awake() {
        if (!Application.isPlaying)
            return;
        
        //build user instructions
        help = NGUITools.AddChild(helpRoot, helpTemplate).GetComponent<ServerMergeDetailHelp>();
        help.gameObject.SetActive(false);
    }

    public void Update() {
        if (!Application.isPlaying)
            return;
    }

    public void JoinNewRealm() {
        agreeHandler(this, null);
    }

    public void DonnotJoinNewRealm() {
        disagreeHandler(this, null);
    }
	
	void OnHelpClicked(){
		// Moves the help page two levels up the hierarchy, resets its scale and places it at z -50
		// before showing it.
		help.transform.parent = transform.parent.parent;
		help.transform.localScale = Vector3.one;
		help.transform.localPosition = new Vector3(0, 0, -50);
		help.gameObject.SetActive(true);
	}
	
	public static void Show(bool now){
		DialogsProxy proxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
        proxy.OpenDialog("ServerMerge_DLG", null, false, null, true, now);
	}
	
}

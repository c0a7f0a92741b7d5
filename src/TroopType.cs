/*
 * Shows a troop type as an icon, a localized name and an info button, and hides itself when the
 * type is null or empty. Start looks up the three children by name. SetType lays out the label and
 * button depending on whether icons are shown, and the info button opens the troop type info
 * dialog.
 */
using UnityEngine;

/// <summary>
/// 兵种类型
/// 如: 远程
/// </summary>
public class TroopType : MonoBehaviour
{
	public UISprite sprIcon;
	public UILabel lblName;
    public UIButton infoButton;

	// Use this for initialization
	void Start () {
		// Overwrites any inspector assignments with the children named "Icon", "Name" and
		// "InfoBtn".
		this.sprIcon = this.transform.FindChild("Icon").GetComponent<UISprite>();
		this.lblName = this.transform.FindChild("Name").GetComponent<UILabel>();
        this.infoButton = this.transform.FindChild("InfoBtn").GetComponent<UIButton>();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void SetType(string troopType) 
	{
		SetType(troopType, true);
	}

	public void SetType(string troopType, bool showIcons) 
	{
		if(string.IsNullOrEmpty(troopType)){
			this.gameObject.SetActive(false);
		}else{
			troopType = troopType.Trim();
			
			//HACK: normal
			if(troopType.Equals("normal")){
				showIcons = false;
			}
			
			this.gameObject.SetActive(true);
			this.sprIcon.spriteName = "troop_type_"+troopType;
            this.lblName.text = PrivetorUtilities.DI18n.T("troop.type."+troopType);
            this.sprIcon.gameObject.SetActive(showIcons);
			if(this.infoButton!=null)
                this.infoButton.gameObject.SetActive(showIcons);
			
			if(!showIcons)
			{
				// Without icons, the label moves 10 left of the icon's x; with icons, it moves 25
				// right of it.
				this.lblName.gameObject.transform.localPosition = new Vector3(this.sprIcon.gameObject.transform.localPosition.x - 10, this.lblName.gameObject.transform.localPosition.y);
			}else{
				this.lblName.transform.localPosition = new Vector3(this.sprIcon.transform.localPosition.x+25, this.lblName.transform.localPosition.y);
			}
			
			if(this.infoButton!=null)
				this.infoButton.transform.localPosition = new Vector3(this.lblName.transform.localPosition.x + PrivetorUtilities.Utils.Size(this.lblName).x + 35, this.infoButton.transform.localPosition.y);
		}
	}
	
    public void OnTroopInfoClicked()
    {
        DialogsProxy dialogs = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
        dialogs.OpenDialog("troop_type_info_dialog", null, false, null, true, false);
    }
}

/*
 * Shows one custom bookmark. Setting Data or calling Open runs Refresh, which casts the data to
 * BookmarksVO.CustomBookmarkVO. Refresh then copies the name, coordinates, comment, localized type
 * and three tag flags into both the read-only labels and the input fields. Open shows the labels
 * and hides the inputs, so the page opens in view mode. The tag checkboxes can't be clicked until
 * IsEditMode enables their colliders, and the tag callbacks only swap each sprite between its
 * plain and highlighted name.
 */
using UnityEngine;
using PrivetorUtilities;

public class BookmarkDetail : MonoBehaviour, IUIPage
{	
	public UIImageButton btnBack;
	public UIInput inputTitle;
	public UILabel lTitle;
	public UILabel lCoordinate;
	public UILabel lType;
	public UIInput inputComment;
	public UILabel lComment;
	
	public UILabel lblComment;
	public UILabel lblType;
	public UILabel lblCoordinate;
	public UISlicedSprite spStar;
	public UISlicedSprite spPigeon;
	public UISlicedSprite spSword;
	
	public UICheckbox cbStar;
	public UICheckbox cbPigeon;
	public UICheckbox cbSword;
	
	public event System.EventHandler OnSubmit;
	
	public void Start() {
		// With its BoxCollider disabled, a checkbox receives no clicks, so the tags are
		// display-only until IsEditMode is set to true.
		cbStar.GetComponent<BoxCollider>().enabled = false;
		cbSword.GetComponent<BoxCollider>().enabled = false;
		cbPigeon.GetComponent<BoxCollider>().enabled = false;
		
		inputTitle.maxChars = 20;
		inputComment.maxChars = 180;
		
		lblComment.text = DI18n.T("common.comments")+":";
	}
	
	public event System.EventHandler OpeningComplete;
	public event System.EventHandler ClosingComplete;
	public event System.EventHandler GoBack;
	object data;
	public object Data {
		get {
			return data;
		}
		set {
			data = value;
			Refresh();
		}
	}
	
	void OnSword(bool check){
		spSword.spriteName = check ? "Type_Hostility2" : "Type_Hostility";
	}
	
	void OnStar(bool check){
		spStar.spriteName = check ? "Type_xingdi2" : "Type_xingdi";
	}
	
	void OnPigeon(bool check){
		spPigeon.spriteName = check ? "Type_Peace2" : "Type_Peace";
	}
	
	public void Open()
	{
		lTitle.gameObject.SetActive(true);
		lComment.gameObject.SetActive(true);
		
		inputTitle.gameObject.SetActive(false);
		inputComment.gameObject.SetActive(false);
		
		if(OpeningComplete != null) {
			OpeningComplete(this, System.EventArgs.Empty);
		}
		
		Refresh();
	}
	
	void Refresh()
	{
		BookmarksVO.CustomBookmarkVO customBookmarkVO = data as BookmarksVO.CustomBookmarkVO;
		
		// Data must hold a CustomBookmarkVO before Refresh runs; otherwise the as-cast gives null
		// and reading type throws.
		if(customBookmarkVO.type == "Player") {
			lType.text = PrivetorUtilities.DI18n.T("map.city.description");
		} else if(customBookmarkVO.type == "Reserved") {
			lType.text = PrivetorUtilities.DI18n.T("map.bog.name");
		} else {
			string type = customBookmarkVO.type;
			// For example, type "Bog" becomes key map.plain.name when the flag is on and
			// map.bog.name when it is off.
			if(ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.WILD_PRODUCTION_CHANGE)) {
				if(type == "Bog") {
					type = "Plain";	
				}
			}
			lType.text = PrivetorUtilities.DI18n.T(string.Format("map.{0}.name",type.ToLower()));
		}
		
		// Title and comment go into both the input and the label, so view mode and edit mode show
		// the same text.
		inputTitle.text = customBookmarkVO.name;
		lTitle.text = customBookmarkVO.name;
		
		lCoordinate.text = string.Format("[{0}, {1}]", customBookmarkVO.x, customBookmarkVO.y);
		
		inputComment.text = customBookmarkVO.comment;
		lComment.text = customBookmarkVO.comment;
		
		cbStar.isChecked = customBookmarkVO.tag_star;
		cbSword.isChecked = customBookmarkVO.tag_sword;
		cbPigeon.isChecked = customBookmarkVO.tag_pigeon;
	}
	
	public bool IsEditMode
	{
		set{
			cbStar.GetComponent<BoxCollider>().enabled = value;
			cbSword.GetComponent<BoxCollider>().enabled = value;
			cbPigeon.GetComponent<BoxCollider>().enabled = value;
		}
	}
	
	public void Close()
	{
	}
}

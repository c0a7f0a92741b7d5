/*
 * Builds the bookmark dialog. On Awake it adds a preset tab and a customize tab to the top tab
 * panel, puts the preset type chooser and the preset list into the preset swap panel, and puts the
 * customize list and the detail view into the customize swap panel. It also sets the localized
 * empty-list labels. The button handlers do no work of their own: they raise events such as
 * OnEdit, OnDelete or OnPresetList for a subscriber to act on. Open, Close and Data satisfy
 * IUIPage with no extra behaviour.
 */
using UnityEngine;
using PrivetorUtilities;

public class BookmarkContent : MonoBehaviour, IUIPage
{
	public TabPanel TopTabPanel;
	public SwapPanel presetTab;
	public SwapPanel customizeTab;
	public PresetPage presetTypes;
	public TableView presetList;
	public TableView customizeList;
	public PresetPage presetListPage;
	public CusomizeBookMarks customizeListPage;
	public BookmarkDetail bookmarkDetail;
	public UIImageButton btnEdit;
	public UIImageButton btnQuitEdit;
	public UIImageButton btnDone;
	public UILabel lblSubTitle;
	public event System.EventHandler OnPresetList;
	public event System.EventHandler OnDelete;
	public event System.EventHandler OnEdit;
	public event System.EventHandler OnQuitEdit;
	public event System.EventHandler OnSubmit;
	public GameObject emptyPresetListMark;
	public GameObject emptyCustomizeListMark;
	public UILabel emptyPresetListMarkLabel;
	public UILabel emptyCustomizeListMarkLabel;
	bool bEdit;
	
	private void Awake()
	{
		TopTabPanel.AddPage("preset", DI18n.T("common.bookmark.preset"), presetTab.gameObject);
		TopTabPanel.AddPage("customize", DI18n.T("dialogs.bookmark.customize"), customizeTab.gameObject);
		
		// BackToPresetType and BackCustomizeList reopen index 0, so they rely on the types page
		// and the customize list being the first pages added to each panel.
		presetTab.AddPage("types", "", presetTypes.gameObject);
		presetTab.AddPage("PresetList", "", presetListPage.gameObject);
		customizeTab.AddPage("customizeList", "", customizeListPage.gameObject);
		customizeTab.AddPage("detail", "", bookmarkDetail.gameObject);
		emptyPresetListMarkLabel.text = DI18n.T("dialogs.bookmark.emptylist");
		emptyCustomizeListMarkLabel.text = DI18n.T("dialogs.bookmark.emptylist");
		// Only the edit button is visible at start; the quit-edit and done buttons stay hidden
		// until other code shows them.
		btnQuitEdit.gameObject.SetActive(false);
		btnDone.gameObject.SetActive(false);
		
		
	}
	
	void OnClickEditButton()
	{
		OnEdit(this, System.EventArgs.Empty);
	}
	
	void OnClickQuitEditButton()
	{
		OnQuitEdit(this, System.EventArgs.Empty);
	}
	
	void OnClickSubmitButton()
	{
		OnSubmit(this, System.EventArgs.Empty);
	}
	
	void OpenCityList()
	{
		// The four preset openers differ only in the first ItemEventArgs value, 0 to 3, so one
		// OnPresetList subscriber can tell which list was asked for. These events are raised
		// directly, so a subscriber must be attached before a button fires.
		OnPresetList(this, new ListItem.ItemEventArgs(0, 1));
	}
	
	void OpenWildList()
	{
		OnPresetList(this, new ListItem.ItemEventArgs(1, 1));
	}
	
	void OpenTargetList()
	{
		OnPresetList(this, new ListItem.ItemEventArgs(2, 1));
	}
	
	void OpenAttackerList()
	{
		OnPresetList(this, new ListItem.ItemEventArgs(3, 1));
	}
	
	void BackToPresetType()
	{
		presetTab.OpenPageAt(0);
	}
	
	void BackCustomizeList()
	{
		customizeTab.OpenPageAt(0);
	}
	
	void OnClickDelete()
	{
		OnDelete(this, System.EventArgs.Empty);
	}
	
	public BookmarkItem bookmarkTemplate;
	public PresetBookmarkItem presetBookmarkTemplate;
	public void Open()
	{
	}
	
	public void Close()
	{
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
		}
	}
}

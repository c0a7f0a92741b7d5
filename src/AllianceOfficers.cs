/*
 * Lists alliance officer roles, one item per key of the manifest's permissions table; clicking an
 * item records its key in currentKey and forwards it to clickItemHandler, and going back calls
 * backHandler.
 */
using System.Collections.Generic;
using UnityEngine;
using PrivetorUtilities;

public class AllianceOfficers : MonoBehaviour {
  public delegate void BackHandler();
  public BackHandler backHandler;
  public delegate void ClickItemCallBack(string s);
  public ClickItemCallBack clickItemHandler;

  public UILabel title;
  public DScrollList scrollList;
  public AllianceOfficersItem itemTemplate;
  public UIImageButton backButton;

  public string currentKey = string.Empty;

  private void Awake() {
    title.text = DI18n.T("dialogs.alliance.alliance-officer");
  }

  private void Start() {
    scrollList.clipRange = new Vector4(320,-337,640,674);
  }

  public void UpdateContent() {
    // Clearing first keeps repeated calls from stacking duplicate items.
    scrollList.RemoveAll(true);
    foreach (KeyValuePair<string,string[]> kvp in ManifestProxy.manifestVO.permissions) {
      AllianceOfficersItem item = Instantiate(itemTemplate) as AllianceOfficersItem;
      scrollList.AddItem(item.gameObject);
      item.UpdateContent(kvp.Key);
      item.clickItemCallBack = ClickItem;
    }
  }

  /// <summary>
  /// currentKey lets other code read which role was picked after the callback returns.
  /// </summary>
  private void ClickItem(string s) {
    currentKey = s;
    clickItemHandler(s);
  }

  private void Back() {
    backHandler();
  }
}

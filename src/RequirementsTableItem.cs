/*
 * A requirement row built by RequirementsTable: it holds the labels and sprites that AddRow fills,
 * plus the row's type and requireType tags. Clicking its goto button closes all dialogs through
 * the PureMVC "dialogs" proxy. It then passes a ResourceLackVO carrying those tags to
 * GuidanceTaskMeditor.
 */
using UnityEngine;
using PureMVC.Patterns;
using PureMVC.Interfaces;

/// <summary>
/// Carries which kind of requirement a row lacked (resource, building, item, research and so on)
/// and its key.
/// </summary>
public class ResourceLackVO {
    public string type;
    public string requireType;
}

public class RequirementsTableItem : MonoBehaviour {

    public UILabel TypeNameLabel;
    public UISprite TypeNameSprite;
    public UILabel RequiredLabel;
    public UISprite OwnedSprite;
    public UILabel OwnedLabel;
	public UIImageButton gotoButton;
    public string requireType;
    public string type;
    public string dialogType;

    private void OnGotoButtonClick(){
        IProxy proxy = PureMVC.Patterns.Facade.Instance.RetrieveProxy("dialogs");
        DialogsProxy dp = proxy as DialogsProxy;
        // Dialogs are closed before the guidance target is set.
        dp.CloseAllDialogs();

        ResourceLackVO info = new ResourceLackVO();
        info.type = this.type;
        info.requireType = this.requireType;
        GuidanceTaskMeditor.Instance.resourceVO = info;
    }
}

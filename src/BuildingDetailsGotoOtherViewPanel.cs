/*
 * Shows a localized body text and button caption chosen by a view label, and raises
 * GotoViewButtonClicked when the button is pressed. Setting ViewLabel rewrites both labels at
 * once. Start points a UIButtonMessage on the button, adding one if none is found, at
 * OnClickGotoViewButton on this object.
 */
using PrivetorUtilities;
using UnityEngine;

[AddComponentMenu("UR4Branding/Dialogs/General/BuildingDetails/BuildingDetailsGotoOtherViewPanel")]
public class BuildingDetailsGotoOtherViewPanel : MonoBehaviour
{
    private string viewLabel;

    public UILabel BodyLabel;

    public GameObject GotoViewButton;

    public string ViewLabel
    {
        get
        {
            return viewLabel;
        }
        set
        {
            viewLabel = value;
            // Called directly so the labels change at once instead of waiting for the next frame;
            // Unity also calls Update on every frame.
            Update();
        }
    }
    
    public event System.EventHandler GotoViewButtonClicked;
    
    public void Start()
    {
        
        var bmButton = GotoViewButton.GetComponentInChildren<UIButtonMessage>();
        if(bmButton == null)
            bmButton = GotoViewButton.gameObject.AddComponent<UIButtonMessage>();
        bmButton.target = this.gameObject;
        bmButton.functionName = "OnClickGotoViewButton";
    }

    void Update()
    {
        // For ViewLabel "map" the key is "building-details.goto-other-view.body-label.map"; a null
        // label leaves the key ending in the dot.
        BodyLabel.text = DI18n.T(string.Concat("building-details.goto-other-view.body-label.", viewLabel));
        // Takes the first UILabel below the button, inactive ones included, so the button needs at
        // least one label child or the index throws.
        var buttonLabel = GotoViewButton.GetComponentsInChildren<UILabel>(true)[0];
        buttonLabel.text = DI18n.T(string.Concat("building-details.goto-other-view.button.", viewLabel));
    }

    void OnClickGotoViewButton()
    {
        if (this.GotoViewButtonClicked != null)
            this.GotoViewButtonClicked(this, System.EventArgs.Empty);
    }
}

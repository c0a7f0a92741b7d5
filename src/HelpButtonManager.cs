/*
 * Places a help button under this object and opens the help dialog with this object's I18NHelpKey
 * when the button reports a click.
 */
using UnityEngine;
using System;


public class HelpButtonManager : MonoBehaviour
{
    public string I18NHelpKey;
    public HelpButton helpButtonPrefab;
    public Vector3 position;

    public bool autoAdapter = true;

    /// <summary>
    /// Instantiates the prefab on first access and caches it, so every later access returns that
    /// same button.
    /// </summary>
    public HelpButton HelpButton
    {
        get
        {
            if (_helpButton == null)
            {
                _helpButton = Instantiate(helpButtonPrefab) as HelpButton;
            }
            return _helpButton;
        }
    }

    public HelpButton _helpButton;

    public void Awake()
    {
        HelpButton.transform.parent = transform;
        HelpButton.transform.localPosition = position;
        // With autoAdapter false, the button's ScreenAdapter is disabled so the assigned local
        // position is kept; the prefab needs that component.
        if (!autoAdapter)
        {
            HelpButton.GetComponent<ScreenAdapter>().enabled = false;
        }
        HelpButton.OnHelpHandler += HandleHelpButtonOnHelpHandler;
    }

    private void HandleHelpButtonOnHelpHandler(object sender, EventArgs e)
    {
        var dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
        // The key is passed to the "helpContentDialog" dialog, along with `false`, through the
        // "dialogs" proxy.
        dialogsProxy.OpenDialog("helpContentDialog", I18NHelpKey, false);
    }


}

/*
 * Sets the OK label to the translated "common.ok" text on Start and raises OnCloseHandler when
 * OnClose is called.
 */
using UnityEngine;
using System;

public class HelpContentDialog : MonoBehaviour
{
    public UIImageButton btnOk;
    public UILabel lblOK;
    public DScrollList helpList;
    public DListItem itemTemplate;


    public event EventHandler OnCloseHandler;

    public void Start()
    {
        lblOK.text = PrivetorUtilities.DI18n.T("common.ok");
    }

    private void OnClose()
    {
        if (OnCloseHandler != null)
        {
            OnCloseHandler(this, EventArgs.Empty);
        }
    }
}

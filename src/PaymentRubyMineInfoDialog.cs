/*
 * Shows a title and an info text and reports the OK press. Each setter ignores a null or empty
 * string, so the label keeps its previous text, and OnOKButtonPressed raises Clicked with empty
 * arguments.
 */
using System;
using UnityEngine;

public class PaymentRubyMineInfoDialog : MonoBehaviour
{

    public event EventHandler Clicked;

    public UILabel lblTitle;
    public UILabel lblInfo;

    public void setTitle(string title)
    {
        if (lblTitle != null && !string.IsNullOrEmpty(title))
        {
            lblTitle.text = title;
        }
    }

    public void setInfo(string info)
    {
        if (lblInfo != null && !string.IsNullOrEmpty(info))
        {
            lblInfo.text = info;
        }
    }

    public void OnOKButtonPressed()
    {
        if (Clicked != null)
        {
            Clicked(this, EventArgs.Empty);
        }
    }
}

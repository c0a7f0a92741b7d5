/*
 * Shows a single caller-supplied string on the title label.
 */
using UnityEngine;

using PrivetorUtilities;

public class ReportItemTitle: MonoBehaviour
{
    public UILabel title;

    public void SetData(string name)
    {
        title.text = name;
    }
}

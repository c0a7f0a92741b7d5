/*
 * Passes a report's message Hashtable to its ReportView, and on a close-button click calls
 * OnCloseButtonClickedHanler if it is set.
 */
using System;
using UnityEngine;
using System.Collections;

public class NPCReportDialog : MonoBehaviour
{
    public ReportView reportView;
    public Action OnCloseButtonClickedHanler;

    public void SetData(Hashtable messageHash)
    {
        reportView.SetData(messageHash);
    }
    
    public void OnCloseButtonClicked()
    {
        if (OnCloseButtonClickedHanler != null)
        {
            OnCloseButtonClickedHanler();
        }
    }
}

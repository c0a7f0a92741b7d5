/*
 * Creates a report view from a prefab when the dialog wakes, forwards report data to it, and
 * passes close clicks to an optional handler.
 */
using System.Collections;
using UnityEngine;

public class ReportDialog : MonoBehaviour
{
    public GameObject reportViewPrefab;

    private ReportView _reportView;

    public ReportView reportView
    {
        get { return _reportView; }
    }

    public System.Action OnCloseButtonClickedHanler;

    void Awake()
    {
        // The view is created only in play mode and only once, so SetData depends on Awake having
        // run first.
        if (Application.isPlaying &&
            _reportView == null)
        {
            var go = NGUITools.AddChild(gameObject, reportViewPrefab);
            _reportView = go.GetComponent<ReportView>();
            _reportView.transform.localPosition = new Vector3(0, 50, -3);
        }
    }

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

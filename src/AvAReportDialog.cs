/*
 * Creates an AvAReportView child from reportViewPrefab in Awake, once and only while playing, at
 * local position (0, 50, -3). SetData has to release, fill and then rebound the view in that
 * order, and the close button calls the optional callback if one is set.
 */
using UnityEngine;
using System;

public class AvAReportDialog: MonoBehaviour
{
    public GameObject reportViewPrefab;

    private AvAReportView _reportView;

    public Action OnCloseButtonClickedHanler;

    #region BattleReportView

    public AvAReportView reportView
    {
        get
        {
            return _reportView;
        }
    }

    private void Awake()
    {
        if (Application.isPlaying && _reportView == null)
        {
            _reportView = NGUITools.AddChild(gameObject, reportViewPrefab).GetComponent<AvAReportView>();
            _reportView.transform.localPosition = new Vector3(0.0f, 50.0f, -3.0f);
        }
    }

    public void SetData(BattleReportVO report, bool isWinner, bool isAttacker)
    {
        reportView.Release();
        reportView.SetData(report, isWinner, isAttacker);
        reportView.RefreshBounds();
    }

    #endregion

    public void OnCloseButtonClicked()
    {
        if(OnCloseButtonClickedHanler != null)
        {
            OnCloseButtonClickedHanler();
        }
    }
}

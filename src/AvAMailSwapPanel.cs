/*
 * Hosts the mail screens as three pages of a sliding panel: the list dialog at 0, message details
 * at 1, and the report view inside its wrapper at 2. All three are created from prefabs in Awake,
 * which runs only in play mode. OpenPageAt slides to a page and hands the detail or report view
 * its data.
 */
using UnityEngine;
using System.Collections;

public class AvAMailSwapPanel : SliderSwapPanel
{

    public GameObject mailListDialogPrefab;
    public AvAMailListDialog mailListDialog;
    public GameObject mailDetailPrefab;
    public AvAMailDetail mailDetail;

    public GameObject reportviewWrapper;

    public GameObject reportViewPrefab;
    public AvAReportView reportView;
    public event System.EventHandler BackHomeHandler;

    void Awake()
    {

        if (Application.isPlaying)
        {
            this.mailListDialog = (Instantiate(mailListDialogPrefab) as GameObject).GetComponent<AvAMailListDialog>();
            this.mailDetail = (Instantiate(mailDetailPrefab) as GameObject).GetComponent<AvAMailDetail>();

            this.reportView = NGUITools.AddChild(reportviewWrapper, reportViewPrefab).GetComponent<AvAReportView>();
            this.reportView.transform.localPosition = new Vector3(0f, 107, 0f);
          
            this.AddPageAt(0, "mailList", this.mailListDialog.gameObject);
            this.AddPageAt(1, "messageDetails", this.mailDetail.gameObject);
            this.AddPageAt(2, "reportDetails", reportviewWrapper);
        }
    }

    /// <summary>
    /// 0 mailList
    /// 1 mailDetails
    /// 2 reportDetails
    /// </summary>
    /// <param name="index"></param>
    /// <param name="data"></param>
    private int currentIndex = -1;
    public override void OpenPageAt(int index, object data = null, bool haveTween = true)
    {
        // The slide runs only when the page changes, but the data below is applied on every call.
        // Opening details again with a new Hashtable refreshes the content without another
        // transition.
        if (this.currentIndex != index)
        {
            base.OpenPageAt(index, data, haveTween);
            this.currentIndex = index;
        }
        switch (index)
        {
            case 0: break;
            case 1: this.mailDetail.SetContent(data as Hashtable); break;
            case 2: this.reportView.SetData(data as Hashtable); break;
            case 3: break;
            default: break;
        }
    }

    public void BackHome(){
        if (BackHomeHandler != null)
        {
            this.BackHomeHandler(this, System.EventArgs.Empty);
        }
    }
}

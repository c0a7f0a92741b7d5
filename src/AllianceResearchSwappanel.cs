/*
 * Runs the research list and research detail as a two-page slider. The list sits at index 0 and
 * the detail at index 1, and both are built from prefabs in Awake. Picking a row in the list opens
 * the detail page, scrolls it back to the top and fills it with the picked research. Open returns
 * to the list unless it is already showing. The explicit IUIPage.OpeningComplete adds and removes
 * handlers on the class's own OpeningComplete, so both share one handler list.
 */
using System;
using PureMVC.Patterns;
using UnityEngine;

public class AllianceResearchSwappanel : SliderSwapPanel, IUIPage
{
    public event EventHandler ClosingComplete;
    public event EventHandler GoBack;
    public GameObject researchList;
    public GameObject researchDetail;
    public GameObject researchListPrefab;
    public GameObject researchDetailPrefab;
    object data;

    public override void Awake()
    {
        base.Awake();
        if (!Application.isPlaying)
            return;

        researchList = Instantiate(researchListPrefab) as GameObject;
        researchDetail = Instantiate(researchDetailPrefab) as GameObject;

        AddPageAt(0, "researchList", researchList);
        AddPageAt(1, "researchDetail", researchDetail);
        // Only the list's row clicks are wired here. The mediator attaches the detail panel's
        // research handlers.
        researchList.GetComponent<AllianceResearchListPanel>().clickItemHandler += ClickResearchListItemHandler;
    }

    void ClickResearchListItemHandler(object sender, ListItem.ItemEventArgs e)
    {

        OpenPageAt(1);
        researchDetail.GetComponent<ScrollView>().ResetPosition();
        // e.body must be an AllianceResearchManifestVO, or the cast throws.
        researchDetail.GetComponent<AllianceResearchDetail>().UpdateContent((AllianceResearchManifestVO)e.body);
        
    }

    #region IUIPage implementation
    public virtual object Data
    {
        get { return this.data; }
        set { this.data = value; }
    }
    public virtual void Open()
    {
        if (CurrentPageID != "researchList")
        {
            OpenPageAt(0);
        }
    }

    public virtual void Close()
    {
    }

    event EventHandler IUIPage.OpeningComplete
    {
        add { OpeningComplete += value; }
        remove { OpeningComplete -= value; }
    }
    #endregion
}

/*
 * Builds a two-page slider panel from prefabs, with a research list on page 0 and a research
 * detail page on page 1. Clicking a list item, or calling OpenResearchListItemInfo, slides to the
 * detail page, resets its scroll and fills it with the chosen ResearchManifestVO. Open brings the
 * panel back to the list page and resets the list scroll. Pages are reached both by index and by
 * the IDs "researchList" and "researchDetail", so the two must stay paired as registered in Awake.
 */
using UnityEngine;
using System;

public class ResearchSwapPanel : SliderSwapPanel, IUIPage
{
    public GameObject researchList;
    public GameObject researchDetail;
    public GameObject researchListPrefab;
    public GameObject researchDetailPrefab;

    public override void Awake()
    {
        base.Awake();
        // Outside play mode the method stops after the base setup, so no pages are created or
        // registered.
        if (!Application.isPlaying) return;

        researchList = GameObject.Instantiate(researchListPrefab) as GameObject;
        researchDetail = GameObject.Instantiate(researchDetailPrefab) as GameObject;
        // Open compares CurrentPageID with "researchList", so this ID must stay on index 0.
        this.AddPageAt(0, "researchList", researchList);
        this.AddPageAt(1, "researchDetail", researchDetail);

        // Every list click reaches ClickResearchListItemHandler, which casts the item body to
        // ResearchManifestVO.
        researchList.GetComponent<ResearchList>().clickItemHandler += ClickResearchListItemHandler;
    }

    //Event handlers
    void ClickResearchListItemHandler(object sender, ListItem.ItemEventArgs e)
    {
        this.OpenPageAt(1);
        // The scroll is reset before the new content is applied, so the detail always opens from
        // its top.
        researchDetail.GetComponent<ScrollView>().ResetPosition();
        researchDetail.GetComponent<ResearchDetail>().UpdateContent((ResearchManifestVO)e.body);
    }

    //Interface
    public void OpenResearchListItemInfo(ResearchManifestVO vo)
    {
        this.OpenPageAt(1);
        researchDetail.GetComponent<ScrollView>().ResetPosition();
        researchDetail.GetComponent<ResearchDetail>().UpdateContent(vo);
    }

    #region Interface implementation

    virtual public object Data { get; set; }

    #pragma warning disable 0067
    public event EventHandler ClosingComplete;
    public event EventHandler GoBack;
    #pragma warning restore 0067

    virtual public void Open()
    {
        if (CurrentPageID != "researchList")
        {
            this.OpenPageAt(0);
        }

        // CurrentPageID is read again after the switch, so the list scroll is reset only if the
        // list page is current at this point.
        if (CurrentPageID == "researchList")
        {
            researchList.GetComponent<ResearchList>().ResetPosition();
        }
    }

    virtual public void Close()
    {
    }

    #pragma warning disable 0067
    /// <summary>
    /// The explicit interface event forwards add and remove to the OpeningComplete event member.
    /// </summary>
    event EventHandler IUIPage.OpeningComplete { add { this.OpeningComplete += value; } remove { this.OpeningComplete -= value; } }
    #pragma warning restore 0067

    #endregion
    
}

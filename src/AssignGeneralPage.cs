/*
 * A page that builds four AssignGeneralItem rows into a scroll list, one per slot id 0 to 3, and
 * shows or hides each row's main slot as the page opens and closes. InitAssignGeneralPage builds
 * the rows once, UpdateBoader passes a refresh on to every row, and the info panel is created on
 * its first request and reused afterward.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AssignGeneralPage : UIPanel, IUIPage
{

    public DScrollList contentList;
    public AssignGeneralItem itemTemplate;
    public AssignGeneralInfo infoTemplate;

    public List<AssignGeneralItem> assignItem;

    private AssignGeneralInfo info;

    #region IUIPage implementation

    private object data;

    public virtual event EventHandler OpeningComplete;

    public virtual event EventHandler ClosingComplete;

    public virtual event EventHandler GoBack;
		
    /// <summary>
    /// Rows whose InitItem has not run yet have no mainSlot and are skipped. The same check applies
    /// in Close.
    /// </summary>
    void IUIPage.Open ()
    {
        if (assignItem == null || assignItem.Count == 0)
        {
            return;
        }
        for (int i = 0; i < assignItem.Count; i++)
        {
            AssignGeneralItem item = assignItem[i];
            if (item.mainSlot != null)
            {
                item.mainSlot.gameObject.SetActive(true);
            }
        }
    }

    void IUIPage.Close ()
    {
        if (assignItem == null || assignItem.Count == 0)
        {
            return;
        }
        for (int i = 0; i < assignItem.Count; i++)
        {
            AssignGeneralItem item = assignItem[i];
            if (item.mainSlot != null)
            {
                item.mainSlot.gameObject.SetActive(false);
            }
        }
    }
    #endregion

    /// <summary>
    /// A filled list means the rows already exist, so repeated calls create no duplicates. The list
    /// is read before it is reassigned, so it must not be null here.
    /// </summary>
    public void InitAssignGeneralPage()
    {

        if (assignItem.Count > 0)
        {
            return;
        }
        
        assignItem = new List<AssignGeneralItem>();

        for (int i = 0; i < 4; i++)
        {
            // The row joins the scroll list before InitItem, so the main slot that InitItem
            // creates is parented under a row already in the list.
            AssignGeneralItem item = GameObject.Instantiate(itemTemplate) as AssignGeneralItem;
            contentList.AddItem(item.gameObject);
     
            item.InitItem(i);
           
            assignItem.Add(item);
        }


     
       
    }

    public void UpdateBoader()
    {
        if (assignItem.Count == 0)
        {
            return;
        }

        for (int i = 0; i < assignItem.Count; i++)
        {
            assignItem[i].UpdateBoader();
        }
    }

    /// <summary>
    /// The first call creates and initializes the panel, placed at z -40 in front of the page.
    /// Later calls only reactivate the same instance.
    /// </summary>
    void OnInfoBtnClicked()
    {
        if (null == info)
        {
            info = GameObject.Instantiate(infoTemplate) as AssignGeneralInfo;
            info.transform.parent = this.transform;
            info.transform.localPosition = new Vector3(0, 0, -40);
            info.transform.localScale = new Vector3(1, 1, 1);
            info.InitInfoPage();
        }
        else
        {
            info.gameObject.SetActive(true);
        }
    }

    public virtual object Data
    {
        get { return data; }
        set { data = value; }
    }
}

/*
 * Shows the page position as "current / total" and turns presses of the first, last, previous and
 * next buttons into events that ask for a target page. The page state comes only from SetContent.
 * The handlers read it but never change it, so the label and the bounds move only when a listener
 * calls SetContent again with the new page. Each event carries a Hashtable holding viewPage and
 * the unchanged currentIndex, tagged as ChildHandleClicked.
 */
using UnityEngine;
using System;
using System.Collections;

public class PaginationTab : DListItem
{
    public UIButton FirstPageButton;
    public UIButton LastPageButton;
    public UIButton PrevPageButton;
    public UIButton NextPageButton;
    public UILabel PageInfoLabel;
    public static string TypeName = "PaginationTab";
    
    
    private int currentPage;
    private int totalPage;
    private int currentIndex;
    private int totalCount;
    
    public event EventHandler FirstPageButtonClicked;
    public event EventHandler LastPageButtonClicked;
    public event EventHandler PrevPageButtonClicked;
    public event EventHandler NextPageButtonClicked;
    
    public override string Type {
        get {
            return TypeName;
        }
    }

    protected override void Awake()
    {
        base.Awake();
    }

    void Start()
    {
    
    }
    
    private void OnFirstPageButtonClicked(){
        // When already on the first page, nothing is raised. Before SetContent runs, both pages
        // are 0, and that also stops every other button, because next and last see 0 >= 0.
        if (currentPage <= 1)return;
        if (FirstPageButtonClicked != null){
            Hashtable data = new Hashtable();
            data["viewPage"] = 1;
            data["currentIndex"] = currentIndex;
            FirstPageButtonClicked(this, new ListItem.ItemEventArgs(data, (uint)ListItemChangeType.ChildHandleClicked));
        }
    }
    
    private void OnLastPageButtonClicked(){
        if (currentPage >= totalPage)return;
        if (LastPageButtonClicked != null){
            Hashtable data = new Hashtable();
            data["viewPage"] = totalPage;
            data["currentIndex"] = currentIndex;
            LastPageButtonClicked(this, new ListItem.ItemEventArgs(data, (uint)ListItemChangeType.ChildHandleClicked));
        }
    }
    
    private void OnPrevPageButtonClicked(){
        if (currentPage <= 1)return;
        if (PrevPageButtonClicked != null){
            Hashtable data = new Hashtable();
            // The target is derived from the stored page, so currentPage 3 requests viewPage 2.
            // The guard above keeps the result at 1 or more.
            data["viewPage"] = currentPage - 1;
            data["currentIndex"] = currentIndex;
            PrevPageButtonClicked(this, new ListItem.ItemEventArgs(data, (uint)ListItemChangeType.ChildHandleClicked));
        }
    }
    
    private void OnNextPageButtonClicked(){
        if (currentPage >= totalPage)return;

        if (NextPageButtonClicked != null){
            Hashtable data = new Hashtable();
            data["viewPage"] = currentPage + 1;
            data["currentIndex"] = currentIndex;
            NextPageButtonClicked(this, new ListItem.ItemEventArgs(data, (uint)ListItemChangeType.ChildHandleClicked));
        }
    }

    public void SetContent(Hashtable pageInfo)
    {
        // Each value is unboxed straight to int, so the Hashtable must hold boxed ints under these
        // three keys. A missing key or another numeric type makes the cast throw.
        currentPage = (int)pageInfo["currentPage"];
        totalPage = (int)pageInfo["totalPage"];
        currentIndex = (int)pageInfo["currentIndex"];
        PageInfoLabel.text = currentPage + " / " + totalPage;
    }
}

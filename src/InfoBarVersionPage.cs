/*
 * Version tab page for the info bar, added as the second tab by the info bar dialog. In play mode,
 * Awake sets the empty-state label to the localized no-data text, and Open and Close do nothing.
 */
using UnityEngine;
using System;
using PrivetorUtilities;

public class InfoBarVersionPage : MonoBehaviour, IUIPage {

    public TableView tableView;
    public InfoBarVersionItem itemTemplate;

    public UILabel emptyTips;

   
    private System.Object data;

    public event EventHandler OpeningComplete;
    public event EventHandler ClosingComplete;
    public event EventHandler GoBack;

    public object Data
    {
        get
        {
            return data;
        }
        set
        {
            data = value;
        }
    }

    public void Awake() {
        if(!Application.isPlaying) return;

        this.emptyTips.text = DI18n.T("common.no-data");
    }

    public void Open() {
    }

    public void Close() {
    }
}

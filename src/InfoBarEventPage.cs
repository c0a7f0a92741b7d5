/*
 * Event tab page for the info bar, added as the first tab by the info bar dialog. In play mode,
 * Awake fills the empty-state label with the localized no-data text. Open and Close are empty, and
 * Data stores any assigned object unchanged.
 */
using UnityEngine;
using System;
using PrivetorUtilities;

public class InfoBarEventPage : MonoBehaviour, IUIPage {

    public TableView tableView;
    public InfoBarEventItem itemTemplate;
    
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

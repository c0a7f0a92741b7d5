/*
 * Offer tab page implementing IUIPage. It holds a table view and an item template and stores any
 * assigned Data object unchanged, while its Awake, Open and Close perform no work.
 */
using UnityEngine;
using System;
using PrivetorUtilities;

public class InfoBarOfferPage : MonoBehaviour, IUIPage {

    public TableView tableView;
    public InfoBarOfferItem itemTemplate;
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
    }

    public void Open() {
    }

    public void Close() {
    }
}

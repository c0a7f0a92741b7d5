/*
 * Hosts the troop evolution screen as a two-page slider, with the troop list on page 0 and the
 * evolution detail panel on page 1, both instantiated from prefabs at runtime. A list click is
 * forwarded to onClickEvolutionItem, and the detail panel's back action reloads the list and
 * slides back to page 0.
 */
using UnityEngine;
using System;

public class NewTroopEvolutionSwapPanel : SliderSwapPanel, IUIPage
{
    public NewTroopAdvList troopAdvListPrefab;
    [HideInInspector]
    public NewTroopAdvList troopAdvList;

    public NewTroopEvolutionPanel evolutionPanelPrefab;
    [HideInInspector]
    public NewTroopEvolutionPanel evolutionPanel;

    public Action<TroopAdvVO, adv.TroopAdv> onClickEvolutionItem;
    private System.Object data;


    public event EventHandler OpeningComplete;
    public event EventHandler ClosingComplete;
    public event EventHandler GoBack;

    public virtual object Data
    {
        set{ data = value; }
        get{ return data; }
    }

    public override void Awake()
    {
        base.Awake();
        
        // Pages are created only while playing, so nothing is instantiated in edit mode.
        if (Application.isPlaying)
        {
            troopAdvList = UnityEngine.Object.Instantiate(troopAdvListPrefab) as NewTroopAdvList;
            evolutionPanel = UnityEngine.Object.Instantiate(evolutionPanelPrefab) as NewTroopEvolutionPanel;

            AddPageAt(0, "troopList", troopAdvList.gameObject);
            AddPageAt(1, "troopDetail", evolutionPanel.gameObject);

            troopAdvList.ClickTroopListItemHandler = ClickTroopAdvListItemHandler;
            evolutionPanel.onGoBack = OnGoBack;
        }
    }

    void ClickTroopAdvListItemHandler(TroopAdvVO troopAdv, adv.TroopAdv attrAdv)
    {
        // onClickEvolutionItem is called without a null check, so the owner must set it first.
        onClickEvolutionItem(troopAdv, attrAdv);
    }

    void OnGoBack()
    {
        troopAdvList.tableView.ReloadData();
        OpenPageAt(0);
    }

    public virtual void Open()
    {
    }

    public virtual void Close()
    {
    }
}

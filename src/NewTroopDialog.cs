/*
 * Builds a troop window with two tabs, upgrade and evolution, each with a localized title. It
 * calls onEvolutionPageOpened each time the tab panel reports that the evolution page opened.
 */
using System;
using UnityEngine;

public class NewTroopDialog : MonoBehaviour
{
    public TabPanel tabPanel;

    public TroopUpgradeDialog upgradeDialog;

    public NewTroopEvolutionSwapPanel evolutionSwapPanel;

    public System.Action onEvolutionPageOpened;

    void Awake()
    {
        tabPanel.AddPage("troopupgrade", PrivetorUtilities.DI18n.T("troopevolution.upgrade.tab"), upgradeDialog.gameObject);
        tabPanel.AddPage("troopevolution", PrivetorUtilities.DI18n.T("troopevolution.evolution.tab"), evolutionSwapPanel.gameObject);

        tabPanel.PageOpened += (sender, e) =>
        {
            string id = e.PageID;
            // This id must match the one registered for the evolution page above.
            if (id == "troopevolution" && onEvolutionPageOpened != null)
            {
                onEvolutionPageOpened();
            }
        };
    }
}

/*
 * One row of the stone requirements table: the fields hold the row's widgets and the values
 * RequirementsTableOta writes into them, and a goto click finds the mediator registered as
 * "SanctuaryDialog" and starts the blue or purple stone purchase on its exchange panel.
 */
using System;
using PureMVC.Patterns;
using UnityEngine;

public class RequirementsTableItemOfOta : MonoBehaviour
{
    /// <summary>
    /// Set by AddRow to the resource key of the row, which picks the purchase made on click.
    /// </summary>
    public string requireType;

    public LoadTexture LodItemIcon;
    public UILabel TypeNameLabel;
    public UILabel RequiredLabel;
    public UISprite OwnedSprite;
    public UILabel OwnedLabel;
    public String type;
    public String dialogType;
    public UIImageButton GogoButton;

    private void OnGotoButtonClick() {
        SanctuaryMediator sanctuaryMediator = Facade.Instance.RetrieveMediator("SanctuaryDialog") as SanctuaryMediator;
        if (sanctuaryMediator != null) {
            // Nothing happens when no mediator is found under that name or when requireType is any
            // other key.
            switch (requireType) {
                case "altar_blue_stone":
                    sanctuaryMediator.SanctuaryExchangePanel.BuyBlue();
                    break;
                case "altar_purple_stone":
                    sanctuaryMediator.SanctuaryExchangePanel.BuyPurple();
                    break;
                default:
                    break;
            }
        }
    }
}

/*
 * Holds the name and count labels for one troop or detect row.
 */
using UnityEngine;

public class ReportTransferTroopOrDetect : MonoBehaviour {
    public UILabel NameLabel;
    public UILabel CountLabel;
}

/*
 * Holds the icon, name and count widgets of one resource row.
 */
using UnityEngine;

public class ReportTransferResource : MonoBehaviour {
    public UISprite IconSprite;
    public UILabel NameLabel;
    public UILabel CountLabel;
}

/*
 * Holds a transfer report's sender label, coordinate label and coordinate button.
 */
using UnityEngine;

public class ReportTransferHeader : MonoBehaviour {
    public UILabel FromLabel;
    public UILabel FromCoordLabel;
    public UIImageButton CoordButton;
}

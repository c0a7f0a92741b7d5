/*
 * Holds the header label of a detect report and has no logic.
 */
using UnityEngine;

public class ReportDetectHeader : MonoBehaviour {
    public UILabel HeaderLabel;
}

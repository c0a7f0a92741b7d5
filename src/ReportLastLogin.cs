/*
 * Holds the single label for a report's last-login line and has no logic.
 */
using UnityEngine;

public class ReportLastLogin : MonoBehaviour {
    public UILabel Label;
}

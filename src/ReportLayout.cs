/*
 * Per-element size and outline colour; ReportGeneralDetail sets the height before adding rows.
 */
using UnityEngine;

public class ReportLayout : MonoBehaviour
{
    public float width;
    public float height;

    public Color outline = new Color(1,0, 0, 1);
}

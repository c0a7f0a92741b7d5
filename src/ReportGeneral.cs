/*
 * Holds report widgets for a general's icon, name, level and experience, and for a dragon object
 * and gargoyle level and health. It has no logic.
 */
using UnityEngine;

public class ReportGeneral : MonoBehaviour
{
    public UILabel slblGeneral;
    public UILabel slblGargoyle;

    public LoadTexture GeneralIcon;
    public UILabel GeneralNameLabel;
    public UILabel GeneralLevelLabel;
    public UILabel GeneralExpLabel;
    public GameObject Dragon;
    public UILabel GargoyleLevelLabel;
    public UILabel GargoyleHealthLabel;
}

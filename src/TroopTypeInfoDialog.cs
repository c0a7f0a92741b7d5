/*
 * Fills the troop type info dialog's label with three localized description lines.
 */
using UnityEngine;

public class TroopTypeInfoDialog : MonoBehaviour
{
	public UILabel lblInfoLabel;

	// Use this for initialization
	void Start () {
	}

    void Awake()
    {
        if (this.lblInfoLabel != null)
        {
            // Joins the lines with newlines, and skips this when no label is assigned.
            this.lblInfoLabel.text = PrivetorUtilities.DI18n.T("troop.type.information.description1") + "\n" + PrivetorUtilities.DI18n.T("troop.type.information.description2") + "\n" + PrivetorUtilities.DI18n.T("troop.type.information.description3");
        }
    }
	
	// Update is called once per frame
	void Update () {

	}
}

/*
 * One stat row of the level-up panel; SetData writes the old and new integer values into its two
 * labels.
 */
using UnityEngine;

public class DragonKeepPropertiesItem : MonoBehaviour {

    public UISprite skillIco;
    public UILabel lblPropertiesName;

    public UILabel lblOriginLevel;
    public UILabel lblCurrentLevel;

    public void SetData(int old, int current)
    {
        lblOriginLevel.text = old.ToString();
        lblCurrentLevel.text = current.ToString();
    }
}

/*
 * Level-up view. Setting Level writes the localized level word, a space and the number to the
 * label, so a value of 5 shows that word followed by " 5". Claim raises OnClaim with empty
 * arguments.
 */
using UnityEngine;
using System;
using PrivetorUtilities;

public class LevelUp : MonoBehaviour {

    public UILabel level;
    public UIGrid grid;
    public RewardItem itemTemplate;
    public GameObject btnClaim;
    public GameObject line;
    public GameObject reward;
    public UITexture levelUpBG;

    public event EventHandler OnClaim;

    void OnDestroy() {
    }

    public int Level {
        set {
                level.text = DI18n.T("common.level")+" "+value;
        }
    }

    public void Claim() {
        OnClaim(this, EventArgs.Empty);
    }
}

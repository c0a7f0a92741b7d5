/*
 * Shows a star during the unlock cave animation and announces its end; AnimFinished hides the star
 * before raising UnlockAnimFinishedHandler, so subscribers see it already hidden.
 */
using UnityEngine;
using System;

public class DragonQuestUnlockCaveAnim : MonoBehaviour
{
    public System.EventHandler UnlockAnimFinishedHandler;

    public GameObject star;

    
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    /// <summary>
    /// Both methods skip the star when it is not assigned.
    /// </summary>
    public void ShowStar()
    {
        if (star != null)
        {
            star.gameObject.SetActive(true);
        }
    }

    public void AnimFinished()
    {
        if (star != null)
        {
            star.gameObject.SetActive(false);
        }

        if (UnlockAnimFinishedHandler != null)
        {
            UnlockAnimFinishedHandler(this, System.EventArgs.Empty);
        }
    }
}

/*
 * One milestone marker that swaps between opened and closed textures and reports its index.
 */
using System;
using UnityEngine;

public class TournamentRewardScore : MonoBehaviour {


    public UITexture texOpen;
    public UITexture texClose;

    public GiftStar star;

    public UISprite lblBg;
    public UILabel lblScore;

    public int index;

    public event EventHandler<ListItem.ItemEventArgs> OpenDetailsHandler;

    #region UI

    public void UpdateTexStatus(bool isOpen)
    {
        this.texOpen.gameObject.SetActive(isOpen);
        this.texClose.gameObject.SetActive(!isOpen);
    }

    /// <summary>
    /// Raises OpenDetailsHandler with the index and needs a subscriber, which the group attaches.
    /// </summary>
    private void OpenDetails()
    {
        OpenDetailsHandler(this, new ListItem.ItemEventArgs(this.index));
    }

    #endregion
}

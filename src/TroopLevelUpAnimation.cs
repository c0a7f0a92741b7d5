/*
 * Hides the level-up animation's parent at the end of the frame in which PlayOver starts, then
 * notifies PlayOverHandler if one is set.
 */
using UnityEngine;
using System.Collections;

public class TroopLevelUpAnimation : MonoBehaviour
{
    public delegate void PlayComplete();

    public Transform parent;

    public PlayComplete PlayOverHandler;

    public IEnumerator PlayOver()
    {
        yield return new WaitForEndOfFrame();
        parent.gameObject.SetActive(false);

        if (PlayOverHandler != null)
            PlayOverHandler();
    }
}

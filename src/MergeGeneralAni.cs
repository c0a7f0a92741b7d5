/*
 * Plays the object's legacy Animation from its start, and Reset returns the root and both children
 * to the positions captured in Awake.
 */
using UnityEngine;
using System.Collections;

public class MergeGeneralAni : MonoBehaviour
{
    public Transform root;
    public Transform child1;
    public Transform child2;

    Vector3 rootPos;
    Vector3 child1Pos;
    Vector3 child2Pos;

    public System.Action playOver;

    void Awake()
    {
        rootPos = root.localPosition;
        child1Pos = child1.localPosition;
        child2Pos = child2.localPosition;
    }

    public void Play()
    {
        animation.Rewind();
        animation.Play();
    }

    IEnumerator PlayOver()
    {
        if (playOver != null) playOver();
        // playOver listeners run while the last animated pose is still shown, and the positions
        // snap back only at the end of the frame.
        yield return new WaitForEndOfFrame();
        Reset();
    }

    public void Reset()
    {
        root.localPosition = rootPos;
        child1.localPosition = child1Pos;
        child2.localPosition = child2Pos;
    }

}

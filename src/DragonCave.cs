/*
 * Moves a horizontal strip of five caves sideways, one cave width at a time, and unlocks caves.
 * Awake looks up each cave under theRoot and lowers or raises its fire effect to suit the screen's
 * aspect ratio. Fade starts an iTween value tween whose start, update and complete callbacks come
 * back to this object in that order: the start records the root's x, each update offsets the root
 * from it, and the complete snaps the root onto caveId's slot and raises FadedHandler. caveId is
 * read, never changed here, so callers set it before the tween ends.
 */
using UnityEngine;
using System;
using System.Collections;

public class DragonCave : MonoBehaviour {
    public int caveId;
    public bool isFading;
    public GameObject theRoot;

    /// <summary>
    /// Width in x is the spacing between neighbouring caves.
    /// </summary>
    Vector2 caveSize = new Vector2 (1307.0f, 1366.0f);
    float stride;
    float origin;

    public GameObject[] caves = new GameObject[5];
    
    void Awake() {
        for(int i=1; i<=5; i++)
        {
            caves[i-1] = theRoot.transform.FindChild("CAVE_"+i).gameObject;
            Transform effect = caves[i-1].transform.FindChild("DragonQuest_FireFx");
            // Offset is zero at a 640 by 960 screen; for 640 by 1136 it is (1136-960)/640*20 =
            // 5.5.
            float dy = ((Screen.height * 640.0f - Screen.width * 960.0f) /
                (Screen.width * 640.0f)) * 20.0f;
            effect.transform.localPosition += new Vector3(0, dy);
        }
    }

    public void Fade(int dir) {
        // A positive dir moves the strip left, showing the next cave; e.g. dir 1 tweens 0 to
        // -1307.
        stride = -dir * caveSize.x;
        Hashtable args = new Hashtable();
        args.Add("from", 0);
        args.Add("to", stride);
        args.Add("time", 0.25f);
        args.Add("easetype", iTween.EaseType.linear);
        args.Add("onstart","OnBeginFading");
        args.Add("onstarttarget", gameObject);
        args.Add("onupdate", "OnFading");
        args.Add("onupdatetarget", gameObject);   
        args.Add("oncomplete", "OnFaded");
        args.Add("oncompletetarget", gameObject);
        iTween.ValueTo(gameObject, args);
    }

    public void OnBeginFading()
    {
        // Captured here so every update offsets from the pre-tween position.
        origin = theRoot.transform.localPosition.x;
        for(int i=1; i<=5; i++)
        {
            GameObject cave = caves[i-1];
            float z = 0;
            Vector3 p = cave.transform.localPosition;
            cave.transform.localPosition = new Vector3(p.x, p.y, z);
        }
    }

    public void OnFading( float dx ) {
        theRoot.transform.localPosition = new Vector3(origin + dx, 0, 0);
    }

    public EventHandler FadedHandler;

    public void OnFaded() {
        // The final position comes from caveId, not the tween's end, so caveId 3 gives x = -2 *
        // 1307 = -2614.
        theRoot.transform.localPosition = new Vector3(-(caveId -1) * caveSize.x, 0, 0);
        if (FadedHandler != null)
        {
            FadedHandler(this, EventArgs.Empty);
        }
    }

    public void Unlock()
    {
        // caveId is 1-based, matching the CAVE_ numbering.
        GameObject cave = caves[caveId-1];
        Transform effect = cave.transform.FindChild("DragonQuest_FireFx");
        Transform locked = cave.transform.FindChild("cave_stones");
        effect.gameObject.SetActive(true);
        locked.gameObject.SetActive(false);
    }
}

/*
 * Callback only sets a flag; the next Update clears it and runs callbackhandler once, however
 * often Callback was called.
 */
using UnityEngine;
using System;

public class AnimationCallback : MonoBehaviour {
    public Action callbackhandler;
    private bool trigger;

    public void Callback() {
        trigger = true;
    }

    private void Update() {
        if (trigger) {
            trigger = false;

            if (callbackhandler != null) {
                callbackhandler();
            }
        }
    }
}

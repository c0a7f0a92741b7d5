/*
 * Forwards an effect name from an animation callback to PlayEffectHandler, if one is assigned.
 */
using UnityEngine;

public class DragonEffectCallback : MonoBehaviour {

    public System.Action<string> PlayEffectHandler;

    public void PlayEffect_AnimCallback(string effect)
    {
        if (PlayEffectHandler != null)
        {
            PlayEffectHandler(effect);
        }
    }
}

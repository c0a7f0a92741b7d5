/*
 * Plays a gacha reveal effect made of every particle system and animation under this object,
 * including inactive ones.
 */
using UnityEngine;

public class GachaEffect : MonoBehaviour {

    private ParticleSystem[] subParticles;
    private Animation[] subAnimations;

    public AnimationCallback AnimCallback;

    // Use this for initialization
    void Awake () {
        Init();
    }

    /// <summary>
    /// Collects the children again each time, stops them all and clears the completion callback, so
    /// Play always restarts from a stopped state.
    /// </summary>
    public void Init()
    {
        subParticles = gameObject.GetComponentsInChildren<ParticleSystem>(true);
        subAnimations = gameObject.GetComponentsInChildren<Animation>(true);
        foreach (ParticleSystem eff in subParticles)
        {
            eff.Stop();
        }

        foreach (Animation anim in subAnimations)
        {
            anim.Stop();
        }

       AnimCallback.callbackhandler =  null;
    }

    public void Play(System.Action callback)
    {
        Init();
        GeneralDialog.PlaySound("general_gacha_effect");
        foreach (ParticleSystem eff in subParticles)
        {
            eff.Play(true);
        }

        foreach (Animation anim in subAnimations)
        {
            anim.Play();
        }

        // The callback is attached last, after everything has restarted.
        AnimCallback.callbackhandler = callback;
    }
}

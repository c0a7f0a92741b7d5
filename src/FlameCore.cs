/*
 * Acts as a single switch that starts or stops every flame part assigned to it: the scripted
 * flame, local flame, light and sparks, the particle systems, and the tk2d and Unity animations.
 * Every field is optional and null-checked, and animated objects are activated before Play and
 * deactivated after Stop.
 */
using UnityEngine;

public class FlameCore : MonoBehaviour
{
    private bool isActive;

    public Flame flame;
    public FlameLocal flameLocal;
    public FlameLight flameLight;
    public FlameSparks flameSparks;
    public ParticleSystem particles;
    public ParticleSystem[] particlesystems;
    public tk2dAnimatedSprite[] anims;
    public Animation[] animations;

    public bool IsOnFire
    {
        get { return isActive;}
    }

    /// <summary>
    /// isActive is set true first so that StopFire's guard passes, which makes every part start in
    /// the stopped state.
    /// </summary>
    void Start()
    {
        isActive = true;
        StopFire();
    }

    /// <summary>
    /// StartFire has no guard, so repeated calls replay every part.
    /// </summary>
    public void StartFire()
    {
        isActive = true;
        if(flameLight != null)
        {
            flameLight.StartFire();

        }
        if (flame != null)
            flame.StartFire();
        if (flameLocal != null)
            flameLocal.StartFire();
        if (flameSparks != null)
            flameSparks.StartFire();
		
		// The particlesystems array is used only when the single particles field is null.
		if (particles != null)
			particles.Play(true);
		else if (particlesystems != null && particlesystems.Length > 0)
		{
			for (int i = 0; i < particlesystems.Length; i++)
			{
				
				particlesystems[i].Play(true);
			}
		}			
		
		if(anims != null && anims.Length > 0)
		{
			for (int i = 0; i < anims.Length; i++)
			{
				anims[i].gameObject.SetActive(true);
				anims[i].Play();
			}
		}

		if(animations != null && animations.Length > 0)
		{			
			for (int i = 0; i < animations.Length; i++)
			{
				animations[i].gameObject.SetActive(true);
				animations[i].Play();
			}
		}
		
    }

    public void StopFire()
    {
        // Repeated stop calls do nothing until StartFire runs again.
        if (!isActive)
            return;
        isActive = false;

        if (flameLight != null)
        {
            flameLight.StopFire();
        }
        if (flame != null)
            flame.StopFire();
        if (flameLocal != null)
            flameLocal.StopFire();
        if (flameSparks != null)
            flameSparks.StopFire();
		
		if (particles != null)
			particles.Stop(true);
		else if (particlesystems != null && particlesystems.Length > 0)
		{
			for (int i = 0; i < particlesystems.Length; i++)
			{
				particlesystems[i].Stop(true);
			}
		}
		
		if(anims != null && anims.Length > 0)
		{
			for (int i = 0; i < anims.Length; i++)
			{
				anims[i].Stop();
				anims[i].gameObject.SetActive(false);
			}
		}
		
		if(animations != null && animations.Length > 0)
		{
			for (int i = 0; i < animations.Length; i++)
			{
				animations[i].Stop();
				animations[i].gameObject.SetActive(false);
			}
		}
    }
}

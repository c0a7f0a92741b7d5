/*
 * Switches emission with isOnFire, changing the emitter only on a transition. Particles stay local
 * while emitting and switch to world space on stop, so particles still alive no longer follow the
 * object.
 */
using UnityEngine;

public class FlameLocal : MonoBehaviour
{
    bool isOnFire = false;

    public void StartFire()
    {
        isOnFire = true;

    }

    public void StopFire()
    {
        isOnFire = false;

    }

	void Update ()
	{
        if (isOnFire)
        {
            if (!particleEmitter.emit)
            {
                particleEmitter.emit = true;
                particleEmitter.useWorldSpace = false;
            }
        }
        else
        {
            if (particleEmitter.emit)
            {
                particleEmitter.emit = false;
                particleEmitter.useWorldSpace = true;
            }
        }
	}
}

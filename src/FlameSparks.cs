/*
 * Turns the spark emitter on or off to match isOnFire, setting emit only when it differs.
 */
using UnityEngine;

public class FlameSparks : MonoBehaviour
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

    void Update()
    {
        if (isOnFire)
        {
            if (!particleEmitter.emit)
                particleEmitter.emit = true;
        }
        else
        {
            if(particleEmitter.emit)
                particleEmitter.emit = false;
        }
    }
}

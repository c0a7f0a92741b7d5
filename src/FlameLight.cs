/*
 * Fades a flickering light in while on fire and out afterwards, then deactivates its object once
 * the light reaches zero. StartFire reactivates the object, because the fade-out turned it off.
 */
using UnityEngine;

public class FlameLight : MonoBehaviour
{
    bool isOnFire = false;

    public void StartFire()
    {
        gameObject.SetActive(true);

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
            // Ramps up at 10 per second up to 3, then adds a flicker with a 0.25 s period. With
            // phase p = time mod 0.25, the flicker adds p while p < 0.125 and 0.5 - p after that;
            // p = 0.2 gives 0.3.
            light.intensity = Mathf.Clamp(light.intensity + 10 * Time.deltaTime, 0f, 3f);
            int intTime = (int)(Time.time * 4);
            if ((Time.time - intTime / 4f) < 0.125f)
            {
                light.intensity += (Time.time - intTime / 4f) * 1f;    
            }
            else
            {
                light.intensity += (0.5f - (Time.time - intTime / 4f)) * 1f;    
            }
            
        }
        else
        {
            // Fades at 10 per second.
            light.intensity = Mathf.Clamp01(light.intensity - 10 * Time.deltaTime);
            if (Mathf.Approximately(light.intensity, 0.0f))
            {
                gameObject.SetActive(false);
            }
        }
    }
}

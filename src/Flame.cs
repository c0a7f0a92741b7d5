/*
 * Drives a legacy ParticleEmitter flame by rewriting particle positions, velocities and sizes
 * every frame. StartFire and StopFire toggle the object and two flags, Update keeps emission in
 * step with those flags, and LateUpdate edits the particle array and writes it back. A particle's
 * energy counts down from maxEnergy, so (maxEnergy - energy) is its age, and each effect is keyed
 * to an age or energy window.
 */
using System;
using UnityEngine;

public class Flame : MonoBehaviour
{
    bool isOnFire = false;
    /// <summary>
    /// Once cleared, by StopFire or by Update while not on fire, emission is not turned back on
    /// until StartFire sets it again.
    /// </summary>
    bool isActive = true;
	
	public float sizeGrowAtFirst = 3.5f;
	
    public float scatterVelocity = 50f;

    public float flyUpVelocity = 1f;

    void Start()
    {
        isActive = true;
    }

    public void StartFire()
    {
        gameObject.SetActive (true);

        isOnFire = true;
        isActive = true;
    }

    public void StopFire()
    {
        gameObject.SetActive(false);
        isOnFire = false;
        isActive = false;
    }

    /// <summary>
    /// Turns emission on only while both flags are set.
    /// </summary>
    void Update()
    {
        if (isOnFire)
        {
            if (!particleEmitter.emit && isActive)
            {
                particleEmitter.emit = true;
            }
        }
        else
        {
            isActive = false;
            particleEmitter.emit = false;
        }
    }

    void LateUpdate()
    {
        // The edits below take effect only when the array is assigned back to
        // particleEmitter.particles at the end.
        Particle[] particles = particleEmitter.particles;
		float energyThreshold_BldUp = 0.5f;
		float energyThreshold_Vel = 1.5f;
        for (int i = 0; i < particles.Length; ++i)
        {
            // Rising phase near the end of life. Lift grows as energy falls: with energy 0.125,
            // sqrt(0.75) ≈ 0.87, so y rises about 0.87 × flyUpVelocity per second.
            if (particles[i].energy <= energyThreshold_BldUp)
            {
                Vector3 temp = particles[i].position;
                temp.y += flyUpVelocity * Mathf.Sqrt((energyThreshold_BldUp - particles[i].energy) / energyThreshold_BldUp) * UnityEngine.Time.deltaTime;
                particles[i].position = temp;
            }
            
            // Scatter phase, for particles slower than 10 units/s. Each axis gets random jitter
            // scaled by (1.5 - energy) × scatterVelocity; at energy 0.5 with scatterVelocity 50,
            // that is up to ±50 units/s² per axis.
            if (particles[i].energy <= energyThreshold_Vel)
            {
                if (particles[i].velocity.magnitude <= 10)
                {
                    Vector3 temp = particles[i].velocity;
                    temp.x += Time.deltaTime * UnityEngine.Random.Range((energyThreshold_Vel - particles[i].energy) * -scatterVelocity, (energyThreshold_Vel - particles[i].energy) * scatterVelocity);
                    temp.y += Time.deltaTime * UnityEngine.Random.Range((energyThreshold_Vel - particles[i].energy) * -scatterVelocity, (energyThreshold_Vel - particles[i].energy) * scatterVelocity);
                    temp.z += Time.deltaTime * UnityEngine.Random.Range((energyThreshold_Vel - particles[i].energy) * -scatterVelocity, (energyThreshold_Vel - particles[i].energy) * scatterVelocity);
                    particles[i].velocity = temp;
                }
            }
        }
        
        // Shapes only the youngest particles, those aged 0.4 or less, and only while emitting.
        if (isActive && particleEmitter.emit)
        {
            for (int i = 0; i < particles.Length; ++i)
            {
                float energyThreshold1 = 0.4f;
                if (particles[i].energy >= particleEmitter.maxEnergy - energyThreshold1)
                {
                    // energyRate is (age / 0.4)², so at age 0.2 it is 0.25, and the position below
                    // becomes 25% current plus 75% target. At age 0 the particle sits exactly on
                    // the target, which is then the emitter position.
                    float energyRate = Mathf.Clamp((particleEmitter.maxEnergy - particles[i].energy) / energyThreshold1, 0, 1);
                    energyRate *= energyRate;
                    float range = UnityEngine.Random.Range(1 - (particleEmitter.maxEnergy - particles[i].energy) / 4, 1 + (particleEmitter.maxEnergy - particles[i].energy) / 4);
                    Vector3 targetPos = particleEmitter.transform.position + transform.forward * 2.5f * range * ((particleEmitter.maxEnergy - particles[i].energy) / energyThreshold1);
                    Vector3 temp = particles[i].velocity;
                    // Velocity is replaced, not added to: 6 units/s forward plus random spread of
                    // up to ±(age / 0.4) per axis.
                    temp = transform.forward * 6f;
                    temp.x += UnityEngine.Random.Range(-((particleEmitter.maxEnergy - particles[i].energy) / energyThreshold1), (particleEmitter.maxEnergy - particles[i].energy) / energyThreshold1);
                    temp.y += UnityEngine.Random.Range(-((particleEmitter.maxEnergy - particles[i].energy) / energyThreshold1), (particleEmitter.maxEnergy - particles[i].energy) / energyThreshold1);
                    temp.z += UnityEngine.Random.Range(-((particleEmitter.maxEnergy - particles[i].energy) / energyThreshold1), (particleEmitter.maxEnergy - particles[i].energy) / energyThreshold1);
                    particles[i].velocity = temp;
                    
                    if (particles[i].size < 0.2f)
                    {
                        particles[i].position = particles[i].position * energyRate + targetPos * (1 - energyRate);
                    }
                    else
                    {
                        // Particles of size 0.2 or more aim size/4 lower.
                        particles[i].position = particles[i].position * energyRate + (targetPos + new Vector3(0, -particles[i].size/4, 0)) * (1 - energyRate);    
                    }
                    
                    Vector3 tPos = particles[i].position;
                    // Keeps particles from going below y = 0.
                    tPos.y = Mathf.Clamp(particles[i].position.y, 0, 10000);
                    particles[i].position = tPos;
                }
            }
            // Makes about Length/2 random picks. Indices come from 1..Length-2, so the first and
            // last particles are never picked.
            for (int i = 0; i < particles.Length / 2f; ++i)
            {
                int index = Mathf.Clamp(UnityEngine.Random.Range(1, particles.Length - 1), 0, particles.Length - 1);
                float energyThresholdStart = 0.04f;
                float energyThresholdEnd = 0.25f;
                // For particles aged between 0.04 and 0.25, the size grows by sizeGrowAtFirst per
                // second and the particle sinks 1 unit per second.
                if (particles[index].energy >= particleEmitter.maxEnergy - energyThresholdEnd &&
                    particles[index].energy <= particleEmitter.maxEnergy - energyThresholdStart)
                {
                    particles[index].size += sizeGrowAtFirst * Time.deltaTime;
                    Vector3 temp = particles[index].position;
                    temp.y -= 1 * Time.deltaTime;
                    particles[index].position = temp;
                }
            }
        }
        particleEmitter.particles = particles;
    }
}

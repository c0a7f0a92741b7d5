using UnityEngine;

public class LightPaticleController : MonoBehaviour {

	public float r;
	
	void LateUpdate()
	{
		Particle[] particle = particleEmitter.particles;
		for(int i = 0; i < particle.Length; ++i)
		{
			Vector3 tem = particle[i].velocity;
			// Aligns each particle with its velocity, offset by r degrees. Atan2 is in radians, so
			// multiplying by 180/π gives the degree angle.
			particle[i].rotation = Mathf.Atan2(tem.y,tem.x) * 180 / Mathf.PI + r;
		}
		
		
		particleEmitter.particles = particle;
	
	}
}

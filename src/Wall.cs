/*
 * A slot for walls that fades every child SpriteRenderer and reports to the map when the wall form
 * of the effect finishes.
 */
using UnityEngine;
using Debug = UnityEngine.Debug;

public class Wall : BuildingSlot
{
	public Wall ()
	{
	}
	
	protected override void Update()
	{
		if (hitEffect != null && isHitted)
		{
			hitEffect.Update();
			if (hitEffect.wallFinished())
			{
				isHitted = false;
				// finish hit
				map.OnHitSlot();
			}
		}
	}
	
	protected override void AddHitEffect()
	{
		if(hitEffect == null)
			hitEffect = new FadeInAndOut();
		hitEffect.SetRenderersForWall(this.gameObject.GetComponentsInChildren<SpriteRenderer>());
	}
}

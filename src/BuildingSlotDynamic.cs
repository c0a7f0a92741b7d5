/*
 * A slot whose whole object is its renderer. The shared fade effect covers every child Renderer,
 * and a finished hit reports to the map, sends OnSlotClicked to itself, then runs the optional
 * doHit callback.
 */
using System;
using UnityEngine;

public class BuildingSlotDynamic : BuildingSlot
{
	public Action doHit;
	
    public BuildingSlotDynamic()
    {
        slotId = -1;
    }
	
	public override GameObject MainRenderer
	{
		get
		{
			return this.gameObject;
		}
	}
	
	protected override void DoHit()
	{
		base.DoHit();
		
		this.gameObject.SendMessage("OnSlotClicked", SendMessageOptions.DontRequireReceiver);
		
		if(doHit != null)
			doHit();
	}
	
	protected override void AddHitEffect()
	{
		if(BuildingSlot.hitEffect == null)
			BuildingSlot.hitEffect = new FadeInAndOut();
		BuildingSlot.hitEffect.setRenderers(this.gameObject.GetComponentsInChildren<Renderer>());
	}
	
	public void ShowTag(bool show)
	{
		Transform tag = transform.Find("tag");
		if(tag != null)
		{
			tag.gameObject.SetActive(show);
		}
	}
}

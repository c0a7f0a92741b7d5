/*
 * Shows a busy or idle effect on a hospital, plus an availability flag. Both effect objects are
 * created from their prefabs on first use.
 */
using UnityEngine;

public class HospitalBuilding : MonoBehaviour
{
	
	public GameObject BusyEffectPrefab;
	public GameObject IdleEffectPrefab;
	
	public GameObject AvailableFlag;
	
	private GameObject mBusyEffect;
	private GameObject mIdleEffect;
	
	private void Init()
	{
		// Both effects start inactive, and the Idle setter then turns on exactly one of them.
		if(mBusyEffect == null)
		{
			mBusyEffect = NGUITools.AddChild(gameObject, BusyEffectPrefab);
			mBusyEffect.SetActive(false);
		}
		if(mIdleEffect == null)
		{
			mIdleEffect = NGUITools.AddChild(gameObject, IdleEffectPrefab);
			mIdleEffect.SetActive(false);
		}
	}
	
	public bool Idle
	{
		set
		{
			Init();
			if(value)
			{
				if(mBusyEffect.activeSelf)
					mBusyEffect.SetActive(false);
				if(!mIdleEffect.activeSelf)
					mIdleEffect.SetActive(true);
			}	
			else
			{
				if(!mBusyEffect.activeSelf)
					mBusyEffect.SetActive(true);
				if(mIdleEffect.activeSelf)
					mIdleEffect.SetActive(false);
			}
		}
	}
	
	public bool Available
	{
		set
		{
			AvailableFlag.SetActive (value);
		}
	}
}

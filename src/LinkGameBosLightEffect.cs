/*
 * Flashes a highlight on each UITexture under this object by tweening their material's
 * "specularFactor". One 0.05 s tween rises from 0 to 10, and its completion starts a 0.05 s tween
 * back to 0. That second tween's completion calls StopHighlight, which halts tweens and restores
 * any recorded materials.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// boss
/// </summary>
public class LinkGameBosLightEffect : MonoBehaviour
{
	const float TO_SPECULAR = 10f;
	
	private UITexture[] uiTextures;
	private Dictionary<UITexture, Material> uiTextureOriginalMaterials = new Dictionary<UITexture, Material>();
	
	/// <summary>
	/// a list of uitextures wish to open highlight effect
	/// </summary>
	private UITexture[] UITextures
	{
		get
		{
			// Looked up once and cached, so children added later are not included.
			if(uiTextures == null)
			{
				uiTextures = GetComponentsInChildren<UITexture>();
			}
			return uiTextures;
		}
	}
	
	public void ShowHighlight()
	{		
		StartEffecTween();
	}
	
	public void UpdateBoxHighlightEffect(float value)
	{
		foreach (UITexture child in UITextures)
		{
			child.material.SetFloat("specularFactor", value);	
		}
	}
	
	public void StopHighlight()
	{
		iTween.Stop(gameObject);
		foreach ( KeyValuePair<UITexture, Material> item in uiTextureOriginalMaterials )
		{
			item.Key.material = item.Value;
		}
		// Emptied so a later stop does not reapply the same materials.
		uiTextureOriginalMaterials.Clear();
	}
	
	private void StartEffecTween()
	{
		CreateTween(0, TO_SPECULAR, "BoxHighlightFadeOut");
	}
	
	public void BoxHighlightFadeOut()
	{		
		CreateTween(TO_SPECULAR, 0, "StopHighlight");
	}
	
	private void CreateTween(float from, float to, string onComplete = null)
	{
		// Callbacks are named by string, so renaming UpdateBoxHighlightEffect, BoxHighlightFadeOut
		// or StopHighlight breaks the chain silently.
		iTween.ValueTo(gameObject, new Hashtable()         
			{                      
				{"onupdate", "UpdateBoxHighlightEffect"},
				{"oncomplete", onComplete},
				{"from", from},
				{"to", to},  
				{"time", 0.05f}                
			}); 			
	}
}

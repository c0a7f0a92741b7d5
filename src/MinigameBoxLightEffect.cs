/*
 * Flashes a highlight on every UITexture under this object. Each one gets a material with a
 * specularFactor property, and iTween animates that value. ShowHighlight saves the original
 * materials and tweens from 0 to 10 over 0.05 s, BoxHighlightFadeOut tweens back to 0, and
 * StopHighlight restores the saved materials and destroys the temporary ones. iTween reaches each
 * step by method name, so renaming these methods breaks the chain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Minigame box light effect.
/// </summary>
public class MinigameBoxLightEffect : MonoBehaviour
{
	private const float TO_SPECULAR = 10f;
	
	private UITexture[] uiTextures;
	private Dictionary<UITexture, Material> uiTextureOriginalMaterials = new Dictionary<UITexture, Material>();
	
	/// <summary>
	/// Cached on first access, so child textures added later are not included.
	/// </summary>
	private UITexture[] UITextures
	{
		get
		{
			if (uiTextures == null)
			{
				uiTextures = GetComponentsInChildren<UITexture>();
			}
			return uiTextures;
		}
	}
	
	public void ShowHighlight()
	{
		foreach (UITexture uiTexture in UITextures)
		{
			uiTextureOriginalMaterials[uiTexture] = uiTexture.material;
			// The main texture is kept and reassigned because the new material doesn't carry it.
			Texture mainTexture = uiTexture.mainTexture;
			uiTexture.material = new Material(Shader.Find("Mobile/FadeState"));
			uiTexture.mainTexture = mainTexture;
			uiTexture.material.SetFloat("specularFactor", 0);
		}
		StartEffecTween();
	}
	
	public void UpdateBoxHighlightEffect(float value)
	{
		foreach (UITexture uiTexture in UITextures)
		{
			uiTexture.material.SetFloat("specularFactor", value);
		}
	}
	
	public void StopHighlight()
	{
		iTween.Stop(gameObject);
		foreach (KeyValuePair<UITexture, Material> pair in uiTextureOriginalMaterials)
		{
			Material created = pair.Key.material;
			pair.Key.material = pair.Value;
			// Destroys only the temporary material and never the original being restored.
			if (created != null && created != pair.Value)
			{
				Destroy(created);
			}
		}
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
	
	/// <summary>
	/// onupdate and oncomplete are method names that iTween calls on this GameObject.
	/// </summary>
	private void CreateTween(float from, float to, string onComplete = null)
	{
		GameObject gameObject = this.gameObject;
		Hashtable table = new Hashtable();
		table.Add("onupdate", "UpdateBoxHighlightEffect");
		table.Add("oncomplete", onComplete);
		table.Add("from", from);
		table.Add("to", to);
		table.Add("time", 0.05f);
		iTween.ValueTo(gameObject, table);
	}
}

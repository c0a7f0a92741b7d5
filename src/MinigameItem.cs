/*
 * Displays one minigame reward from a MinigameItemVO: a title, an icon sprite and an "X"-prefixed
 * quantity. Clicks reach OnClicked through a UIButtonMessage, and OnClicked raises Clicked. Reset
 * plays the "Reset" animation, clears the title and drops all Clicked subscribers. It runs on
 * Awake and on every Manifest assignment, so handlers must be attached after the manifest is set.
 */
using UnityEngine;
using System;

public class MinigameItem : MonoBehaviour
{
	public UILabel Title;
	public LoadTexture Image;
	public UILabel Num;
	public GameObject GlowEffectImage;

	public event EventHandler Clicked;
	
	private void Awake()
	{
		UIButtonMessage uiButtonMessage = GetComponent<UIButtonMessage>();
		if (uiButtonMessage == null)
		{
			uiButtonMessage = gameObject.AddComponent<UIButtonMessage>();
		}
		// Sends the button's click message to OnClicked; the component is added first if the
		// object lacks one.
		uiButtonMessage.functionName = "OnClicked";
		
		Reset();
	}
	
	private void OnClicked()
	{
		if (Clicked != null)
		{
			Clicked(this, EventArgs.Empty);
		}
	}
	
	public MinigameItemVO Manifest
	{
		get 
		{
			return manifest;
		} 
		set 
		{
			manifest = value; 
			RefreshData(); 
		}
	}

	public void SetManifestLite(MinigameItemVO aManifest)
	{
		manifest = aManifest;
		StringFormatter.FormatTextFieldString(Title, manifest.item.title);
		Image.spriteName = manifest.item.icon;
		Title.text = string.Empty;
		Num.text = string.Empty;

		TitleVisible = true;

		Clicked = null;
	}
	
	public bool TitleVisible
	{
		get 
		{ 
			return Title.gameObject.activeSelf; 
		}
		set 
		{ 
			Title.gameObject.SetActive(value); 
		}
	}
	
	private void RefreshData()
	{
		Reset();
		StringFormatter.FormatTextFieldString (Title, manifest.item.title);
		// A quantity of 3 shows as "X3".
		Num.text = "X" + manifest.quantity;	
		Image.spriteName = manifest.item.icon;			
	}

	private void Reset()
	{
		animation.Play("Reset");
		
		Title.text = string.Empty;
		TitleVisible = true;
		
		Clicked = null;
	}

	private MinigameItemVO manifest;
}

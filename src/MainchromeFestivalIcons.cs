using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The chrome's icons in a festival's dress (Mainchrome.SetFestivalIcons, while NewFestivalProxy
/// says the festival dresses the chrome): Set gives each icon its festival sprite from the festival
/// atlas. The tournament icon also has a cross-realm form, and ResetTournamentIcon gives it back
/// the sprite it had before.
/// </summary>
public class MainchromeFestivalIcons : MonoBehaviour
{
	public UIAtlas festivalAtlas;
	public UISprite[] icons;
	public string[] festivalSpriteNames;
	public UISprite tournamentIcon;
	public string crossTournamentSpriteName = "tournamentcross_ico";

	private readonly Dictionary<UISprite, KeyValuePair<UIAtlas, string>> originals = new Dictionary<UISprite, KeyValuePair<UIAtlas, string>>();

	public void Set()
	{
		for (int i = 0; i < icons.Length && i < festivalSpriteNames.Length; i++)
		{
			Dress(icons[i], festivalSpriteNames[i]);
		}
	}

	public void SetCrossTournamentIcon()
	{
		Dress(tournamentIcon, crossTournamentSpriteName);
	}

	public void ResetTournamentIcon()
	{
		KeyValuePair<UIAtlas, string> original;
		if (tournamentIcon != null && originals.TryGetValue(tournamentIcon, out original))
		{
			tournamentIcon.atlas = original.Key;
			tournamentIcon.spriteName = original.Value;
			originals.Remove(tournamentIcon);
		}
	}

	private void Dress(UISprite icon, string spriteName)
	{
		if (icon == null)
		{
			return;
		}
		if (!originals.ContainsKey(icon))
		{
			originals[icon] = new KeyValuePair<UIAtlas, string>(icon.atlas, icon.spriteName);
		}
		icon.atlas = festivalAtlas;
		icon.spriteName = spriteName;
	}
}

/*
 * Shows an alliance flag as three tinted UISprite layers and keeps a private FlagVO that mirrors
 * the drawn design. SetFlag applies a whole flag only when it differs from that stored copy, and
 * reports whether it redrew. The SetFlagElement methods change one layer and its field in the
 * copy, so a later SetFlag compares against the edited state.
 */
using System.Globalization;
using UnityEngine;

public class AllianceFlagViewForAva : MonoBehaviour
{
	public UISprite shapeSprite;

	public UISprite emblemSprite;

	public UISprite patternSprite;

	public UISprite flagColorSprite;

	private AllianceVO.FlagVO flagVo = new AllianceVO.FlagVO();

	public bool SetFlag(AllianceVO.FlagVO flagVo)
	{
		if (flagVo == null)
		{
			return false;
		}
		// flag starts as "same as shown" and is cleared when any of the six fields differs.
		// Returning false then skips redrawing an identical flag.
		bool flag = true;
		if (flagVo.shape != this.flagVo.shape || flagVo.shape_color != this.flagVo.shape_color || flagVo.emblem != this.flagVo.emblem || flagVo.emblem_color != this.flagVo.emblem_color || flagVo.pattern != this.flagVo.pattern || flagVo.pattern_color != this.flagVo.pattern_color)
		{
			flag = false;
		}
		if (flag)
		{
			return false;
		}
		// The values are copied rather than the reference, so later comparisons and single-layer
		// edits use this view's own object.
		this.flagVo.shape = flagVo.shape;
		this.flagVo.shape_color = flagVo.shape_color;
		this.flagVo.emblem = flagVo.emblem;
		this.flagVo.emblem_color = flagVo.emblem_color;
		this.flagVo.pattern = flagVo.pattern;
		this.flagVo.pattern_color = flagVo.pattern_color;
		shapeSprite.spriteName = flagVo.shape;
		shapeSprite.color = RGB(flagVo.shape_color);
		emblemSprite.spriteName = flagVo.emblem;
		emblemSprite.color = RGB(flagVo.emblem_color);
		patternSprite.spriteName = flagVo.pattern;
		patternSprite.color = RGB(flagVo.pattern_color);
		return true;
	}

	/// <summary>
	/// type must be exactly "shape", "emblem" or "pattern"; any other value changes nothing.
	/// </summary>
	public void SetFlagElementImage(string type, string name)
	{
		switch (type)
		{
		case "shape":
			shapeSprite.spriteName = name;
			flagVo.shape = name;
			break;
		case "emblem":
			flagVo.emblem = name;
			emblemSprite.spriteName = name;
			break;
		case "pattern":
			flagVo.pattern = name;
			patternSprite.spriteName = name;
			break;
		}
	}

	public void SetFlagElementColour(string type, Color colour)
	{
		switch (type)
		{
		case "shape":
			shapeSprite.color = colour;
			flagVo.shape_color = Hex(colour);
			break;
		case "emblem":
			emblemSprite.color = colour;
			flagVo.emblem_color = Hex(colour);
			break;
		case "pattern":
			patternSprite.color = colour;
			flagVo.pattern_color = Hex(colour);
			break;
		}
	}

	/// <summary>
	/// Only the low 24 bits are used, so an eight-digit string from Hex loses its alpha and comes
	/// back opaque.
	/// </summary>
	public static Color32 RGB(string hex)
	{
		int num = int.Parse(hex, NumberStyles.HexNumber);
		byte r = (byte)(num >> 16);
		byte g = (byte)(num >> 8);
		byte b = (byte)num;
		return new Color32(r, g, b, byte.MaxValue);
	}

	public static string Hex(Color c)
	{
		Color32 color = (Color32)c;
		return ((uint)color.a << 24 | (uint)color.r << 16 | (uint)color.g << 8 | color.b).ToString("X8");
	}
}

/*
 * Shows an alliance flag as three tinted layers (shape, emblem and pattern) and keeps flagVo in
 * step with what is drawn. SetFlag applies a whole flag, and the SetFlagElement methods change one
 * layer along with its matching flagVo field.
 */
using System.Globalization;
using UnityEngine;

public class AllianceFlagView : MonoBehaviour
{
	public LoadTexture shapeImage;

	public LoadTexture emblemImage;

	public LoadTexture patternImage;

	public LoadTexture flagColor;

	public AllianceVO.FlagVO flagVo = new AllianceVO.FlagVO();

	public void SetFlag(AllianceVO.FlagVO flagVo)
	{
		if (flagVo == null)
		{
			return;
		}
		// Fields are copied one by one, so later single-layer edits change this view's own object
		// and not the caller's.
		this.flagVo.shape = flagVo.shape;
		this.flagVo.shape_color = flagVo.shape_color;
		this.flagVo.emblem = flagVo.emblem;
		this.flagVo.emblem_color = flagVo.emblem_color;
		this.flagVo.pattern = flagVo.pattern;
		this.flagVo.pattern_color = flagVo.pattern_color;
		shapeImage.spriteName = flagVo.shape;
		shapeImage.color = RGB(flagVo.shape_color);
		emblemImage.spriteName = flagVo.emblem;
		emblemImage.color = RGB(flagVo.emblem_color);
		patternImage.spriteName = flagVo.pattern;
		patternImage.color = RGB(flagVo.pattern_color);
	}

	public void SetFlagElementImage(string type, string name)
	{
		switch (type)
		{
		case "shape":
			shapeImage.spriteName = name;
			flagVo.shape = name;
			break;
		case "emblem":
			flagVo.emblem = name;
			emblemImage.spriteName = name;
			break;
		case "pattern":
			flagVo.pattern = name;
			patternImage.spriteName = name;
			break;
		}
	}

	public void SetFlagElementColour(string type, Color colour)
	{
		switch (type)
		{
		case "shape":
			shapeImage.color = colour;
			flagVo.shape_color = Hex(colour);
			break;
		case "emblem":
			emblemImage.color = colour;
			flagVo.emblem_color = Hex(colour);
			break;
		case "pattern":
			patternImage.color = colour;
			flagVo.pattern_color = Hex(colour);
			break;
		}
	}

	/// <summary>
	/// Reads the hex text as 0xRRGGBB in its low 24 bits. Higher digits, such as the alpha byte
	/// written by Hex, are dropped, and alpha is always 255. For example, "FF8000" gives (255, 128,
	/// 0, 255).
	/// </summary>
	public static Color32 RGB(string hex)
	{
		int num = int.Parse(hex, NumberStyles.HexNumber);
		byte r = (byte)(num >> 16);
		byte g = (byte)(num >> 8);
		byte b = (byte)num;
		return new Color32(r, g, b, byte.MaxValue);
	}

	/// <summary>
	/// Packs the colour as AARRGGBB in eight uppercase digits. Opaque red gives "FFFF0000", which
	/// RGB reads back as (255, 0, 0, 255).
	/// </summary>
	public static string Hex(Color c)
	{
		Color32 color = (Color32)c;
		return ((uint)color.a << 24 | (uint)color.r << 16 | (uint)color.g << 8 | color.b).ToString("X8");
	}
}

/// <summary>
/// Shared top-level types: enums for ingredient units, sound channels, texture and label kinds,
/// keyboard event delegates and a skill position struct. tk2dTileFlags members are single distinct
/// bits (24, 25 and 26), so they combine with bitwise OR.
/// </summary>
public enum IngredientUnit
{
	Spoon,
	Cup,
	Bowl,
	Piece,
}

public delegate void KeyboardChangeEvent(float keyboardHeight);

public delegate void KeyboardWillHideEvent();

public delegate void KeyboardWillShowEvent(float keyboardHeight);

public struct SkillMapAndLevel
{
	public string position;
	public DragonSkillMapVO mapVo;
	public DragonSkillLevelsVO levelVo;
}

public enum SoundChannel
{
	SFX,
	BGM,
}

public interface TPFrameHolder
{
	void addFrame(TPFameInfo frame);
}

public enum TextureType
{
	UNKNOWN,
	PNG,
	JPG,
}

public enum XUILabelType
{
	Label,
	Texture,
	Sprite,
}

[System.Flags]
public enum tk2dTileFlags
{
	None = 0,
	FlipX = 16777216,
	FlipY = 33554432,
	Rot90 = 67108864,
}

using UnityEngine;

/// <summary>
/// A sprite part of an XUILabel row: the sprite spriteName of the atlas at atlasPath (under
/// Resources), spriteSizeX by spriteSizeY.
/// </summary>
public class SpriteXUIContent : XUIContent
{
	public string atlasPath;
	public string spriteName;
	public float spriteSizeX;
	public float spriteSizeY;

	public override UIWidget CreateWidget(XUILabel label)
	{
		UISprite widget = NewChild(label, "sprite").AddComponent<UISprite>();
		widget.atlas = Resources.Load<UIAtlas>(atlasPath);
		widget.spriteName = spriteName;
		widget.transform.localScale = new Vector3(spriteSizeX, spriteSizeY, 1f);
		widget.pivot = pivot;
		return widget;
	}
}

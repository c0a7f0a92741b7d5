using UnityEngine;

/// <summary>
/// An icon part of an XUILabel row: the icon texture of that name, textureSize square.
/// </summary>
public class TextureXUIContent : XUIContent
{
	public string textureName;
	public float textureSize = 32f;

	public override UIWidget CreateWidget(XUILabel label)
	{
		LoadTexture widget = NewChild(label, "texture").AddComponent<LoadTexture>();
		widget.transform.localScale = new Vector3(textureSize, textureSize, 1f);
		widget.pivot = pivot;
		widget.spriteName = textureName;
		return widget;
	}
}

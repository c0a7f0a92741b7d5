using UnityEngine;

/// <summary>
/// A text part of an XUILabel row; a fontSize of 0 takes the label's.
/// </summary>
public class LabelXUIContent : XUIContent
{
	public string text = "";
	public Color color = Color.white;
	public int fontSize;

	public override UIWidget CreateWidget(XUILabel label)
	{
		UILabel widget = NewChild(label, "text").AddComponent<UILabel>();
		int size = fontSize > 0 ? fontSize : label.fontSize;
		widget.transform.localScale = new Vector3(size, size, 1f);
		widget.pivot = pivot;
		widget.color = color;
		widget.text = text;
		return widget;
	}
}

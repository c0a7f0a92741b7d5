using UnityEngine;

/// <summary>
/// One part of an XUILabel row (a text, a texture, a sprite...): it makes its widget, and stands
/// offset further along the row than the end of the part before it.
/// </summary>
public abstract class XUIContent
{
	public float offset;
	public UIWidget.Pivot pivot = UIWidget.Pivot.Left;

	/// <summary>
	/// Makes the part's widget on a new child of the label.
	/// </summary>
	public abstract UIWidget CreateWidget(XUILabel label);

	protected static GameObject NewChild(XUILabel label, string name)
	{
		GameObject go = new GameObject(name);
		go.layer = label.gameObject.layer;
		go.transform.parent = label.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		return go;
	}
}

using UnityEngine;

/// <summary>
/// A dialog whose background is fitted around its content (plus a margin) whenever the content is
/// attached or UpdateSize is called.
/// </summary>
public class DynamicSizeDialog : BasicDialog
{
	public UISprite Background;
	public Vector2 Margin = new Vector2(40f, 40f);

	/// <summary>
	/// The background's size.
	/// </summary>
	public Vector2 TotalSize
	{
		get
		{
			Vector3 scale = Background.transform.localScale;
			return new Vector2(scale.x, scale.y);
		}
	}

	/// <summary>
	/// Local y of the background's top edge.
	/// </summary>
	public float BackgroundTop
	{
		get
		{
			Vector3 min, max;
			Background.GetLocalCorners(out min, out max);
			return Background.transform.localPosition.y + max.y * Background.transform.localScale.y;
		}
	}

	protected override void AttachContent(GameObject content, bool goBack = false)
	{
		base.AttachContent(content, goBack);
		UpdateSize();
	}

	/// <summary>
	/// Stretches the background over the content's widgets and the margin, centred on them.
	/// </summary>
	public virtual void UpdateSize()
	{
		if (content == null)
		{
			return;
		}
		Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(transform, content.transform);
		Transform t = Background.transform;
		t.localScale = new Vector3(bounds.size.x + Margin.x, bounds.size.y + Margin.y, t.localScale.z);
		Vector3 min, max;
		Background.GetLocalCorners(out min, out max);
		Vector3 centre = (min + max) / 2f;
		t.localPosition = new Vector3(bounds.center.x - centre.x * t.localScale.x, bounds.center.y - centre.y * t.localScale.y, t.localPosition.z);
	}
}

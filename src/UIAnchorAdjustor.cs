using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays a row of widgets out from an anchor, each after the one before: from a left anchor
/// rightwards, from a right anchor leftwards. offsets[0] is the anchor's x (the left edge of the
/// first widget, or the right edge from a right anchor); each later offset is the gap to the
/// widget before. As a component it keeps the gaps its widgets had (GetOrgOffsets) and lays them
/// out again with those gaps after their sizes changed (UpdateLayout).
/// </summary>
public class UIAnchorAdjustor : MonoBehaviour
{
	public bool rightAnchor;
	public List<UIWidget> widgets = new List<UIWidget>();

	private List<float> offsets;

	public static void AdjustUIToAnchor(bool rightAnchor, List<UIWidget> widgets, List<float> offsets)
	{
		float edge = 0f;
		for (int i = 0; i < widgets.Count; i++)
		{
			UIWidget widget = widgets[i];
			edge = i == 0 ? offsets[0] : (rightAnchor ? edge - offsets[i] : edge + offsets[i]);
			float left, right;
			Edges(widget, out left, out right);
			Transform t = widget.transform;
			Vector3 position = t.localPosition;
			position.x += rightAnchor ? edge - right : edge - left;
			t.localPosition = position;
			Edges(widget, out left, out right);
			edge = rightAnchor ? left : right;
		}
	}

	/// <summary>
	/// Records where the first widget sits and the gaps between the widgets now.
	/// </summary>
	public void GetOrgOffsets()
	{
		offsets = new List<float>();
		float edge = 0f;
		for (int i = 0; i < widgets.Count; i++)
		{
			float left, right;
			Edges(widgets[i], out left, out right);
			if (i == 0)
			{
				offsets.Add(rightAnchor ? right : left);
			}
			else
			{
				offsets.Add(rightAnchor ? edge - right : left - edge);
			}
			edge = rightAnchor ? left : right;
		}
	}

	public void UpdateLayout()
	{
		if (offsets == null)
		{
			GetOrgOffsets();
		}
		AdjustUIToAnchor(rightAnchor, widgets, offsets);
	}

	/// <summary>
	/// Left and right edges of the widget in its parent's space.
	/// </summary>
	private static void Edges(UIWidget widget, out float left, out float right)
	{
		Vector3 min, max;
		widget.GetLocalCorners(out min, out max);
		Transform t = widget.transform;
		left = t.localPosition.x + min.x * t.localScale.x;
		right = t.localPosition.x + max.x * t.localScale.x;
	}
}

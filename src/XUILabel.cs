using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A row of mixed parts (texts, icons, sprites) laid out left to right; the row is placed on the
/// label's origin by the pivot given (left, centre or right end).
/// </summary>
public class XUILabel : MonoBehaviour
{
	public int fontSize = 24;

	private readonly List<UIWidget> parts = new List<UIWidget>();

	public void SetText(List<XUIContent> contents, UIWidget.Pivot pivot)
	{
		foreach (UIWidget part in parts)
		{
			if (part != null)
			{
				Destroy(part.gameObject);
			}
		}
		parts.Clear();

		float x = 0f;
		foreach (XUIContent content in contents)
		{
			UIWidget widget = content.CreateWidget(this);
			Vector3 min, max;
			widget.GetLocalCorners(out min, out max);
			Transform t = widget.transform;
			x += content.offset;
			t.localPosition = new Vector3(x - min.x * t.localScale.x, 0f, t.localPosition.z);
			x += (max.x - min.x) * t.localScale.x;
			parts.Add(widget);
		}

		// Left, centre or right column of the pivot: 0, 0.5 or 1 of the row's length.
		float shift = -x * ((int)pivot % 3) * 0.5f;
		foreach (UIWidget part in parts)
		{
			part.transform.localPosition += new Vector3(shift, 0f, 0f);
		}
	}
}

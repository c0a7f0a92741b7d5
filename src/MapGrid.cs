using UnityEngine;

/// <summary>
/// The grid lines shown over the map while it is dragged, sized to the window of tiles the layout
/// places.
/// </summary>
public class MapGrid : MonoBehaviour
{
	public void Init(MapLayout layout)
	{
		float size = layout.tileStepX.magnitude * Mathf.Max(layout.tilesCntX, layout.tilesCntY);
		transform.localScale = new Vector3(size, 1, size);
	}
}

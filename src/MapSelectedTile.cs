using UnityEngine;

/// <summary>
/// The highlight of the selected tile. MapView places it; Refresh keeps its size at one tile of the
/// layout.
/// </summary>
public class MapSelectedTile : MonoBehaviour
{
	private MapLayout layout;

	public void Init(MapLayout layout)
	{
		this.layout = layout;
		Refresh();
	}

	public void Refresh()
	{
		if (layout == null)
		{
			return;
		}
		float size = layout.tileStepX.magnitude;
		transform.localScale = new Vector3(size, 1, size);
	}
}

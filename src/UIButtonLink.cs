using UnityEngine;

/// <summary>
/// Marks a button as a link to map coordinates (x, y) of a map view (view, e.g. "AVA"); the report
/// views pass it on when the button is clicked.
/// </summary>
public class UIButtonLink : MonoBehaviour
{
	public int x;
	public int y;
	public string view;
}

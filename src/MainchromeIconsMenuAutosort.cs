using UnityEngine;

/// <summary>
/// Sits on a row of the chrome's buttons (the footer's button list) and lines them up again when
/// the chrome's view changes: the buttons showing, in their order, from the left, Spacing apart
/// (every view lines them up the same way).
/// </summary>
public class MainchromeIconsMenuAutosort : MonoBehaviour
{
	public float Spacing = 100f;

	public void OnInit(MainchromeMediator.ViewState viewState)
	{
		int column = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform button = transform.GetChild(i);
			if (!button.gameObject.activeSelf)
			{
				continue;
			}
			Vector3 pos = button.localPosition;
			pos.x = column * Spacing;
			button.localPosition = pos;
			column++;
		}
	}
}

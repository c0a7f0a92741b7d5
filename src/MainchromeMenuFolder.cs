using UnityEngine;

/// <summary>
/// The folding frame around the chrome's scrolling icon menu (menu B): the chrome moves it to the
/// screen's right edge, and the chat bar's expansion moves its clipped panel.
/// </summary>
public class MainchromeMenuFolder : MonoBehaviour
{
	public UIPanel draggablePanel;
}

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The intro storyboards of the first-time tutorial (MainContainer.Storyboard, driven by
/// StoryboardMediator): a full-screen picture with its text and a next button. ShowBoard shows one
/// StoryboardVO, Hide hides the board, and a click on the next button raises NextButtonClicked.
/// PreloadFTE loads the storyboard pictures beforehand so each board shows at once.
/// </summary>
public class Storyboard : MonoBehaviour
{
	/// <summary>
	/// Where the storyboard pictures live (the StoryboardID ids name them).
	/// </summary>
	private const string BACKGROUND_ROOT = "UITextures/FTE/Storyboards/";

	public UILabel TextLabel;
	public UITexture Background;
	public GameObject OpaqueBackground;
	public GameObject NextButton;

	public event EventHandler NextButtonClicked;

	private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

	void Awake()
	{
		UIButtonMessage message = NextButton.GetComponent<UIButtonMessage>();
		if (message == null)
		{
			message = NextButton.AddComponent<UIButtonMessage>();
		}
		message.target = gameObject;
		message.trigger = UIButtonMessage.Trigger.OnClick;
		message.functionName = "OnNextButtonClick";
	}

	void OnDestroy()
	{
		textures.Clear();
	}

	public void PreloadFTE()
	{
		foreach (string id in new string[] { StoryboardID.A, StoryboardID.B, StoryboardID.C, StoryboardID.D, StoryboardID.E, StoryboardID.F })
		{
			LoadBackground(BACKGROUND_ROOT + id);
		}
	}

	public void ShowBoard(StoryboardVO board)
	{
		gameObject.SetActive(true);
		TextLabel.text = board.Text;
		Background.mainTexture = LoadBackground(board.BackgroundImageName);
		OpaqueBackground.SetActive(board.HasOpaqueBackground);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	private Texture LoadBackground(string path)
	{
		Texture texture;
		if (!textures.TryGetValue(path, out texture))
		{
			texture = Resources.Load(path) as Texture;
			if (texture != null)
			{
				textures[path] = texture;
			}
		}
		return texture;
	}

	private void OnNextButtonClick(GameObject button)
	{
		if (NextButtonClicked != null)
		{
			NextButtonClicked(this, EventArgs.Empty);
		}
	}
}

/*
 * A speech panel for a guide character that types its text out and raises NextButtonClicked from
 * its button. ShowText keeps the full text in pendingText and, except on Android, clears the label
 * and repeats ShowTextNextCharacter every CHAR_ANIM_DURATION seconds until the label is as long as
 * pendingText. CompleteTextAnim jumps straight to the end. CharacterPictureName swaps the portrait
 * loaded from Resources.
 */
using UnityEngine;
using System;

public class GuidanceAvatar : UIPanel
{
	private const float CHAR_ANIM_DURATION = 0.03f;

	public UITexture Character;
	public UILabel TextLabel;
	private string text;
	private float charAnimTimer = 0;
	public GameObject NextButton;
	private string pendingText = string.Empty;

	private string characterPictureName;
	public UISlicedSprite sprBG;

	public event EventHandler NextButtonClicked;

	protected Texture CharacterTexture
	{
		get
		{
			return Character.mainTexture;
		}
		set
		{
			Character.mainTexture = value;
		}
	}

	public void Awake()
	{
		this.InitNextButton();
	}

	protected string TextLabelText
	{
		get
		{
			return TextLabel.processedText;
		}
		set
		{
			TextLabel.text = value;
		}
	}

	protected int TextLabelTextLength
	{
		get
		{
			return this.TextLabelText.Length;
		}
	}

	public string Text
	{
		get
		{
			return text;
		}
	}

	public bool TextAnimComplete
	{
		get
		{
			return this.TextLabelTextLength >= pendingText.Length;
		}
	}

	public void ShowText(string text)
	{
		if (text == null)
			text = string.Empty;
			
		this.text = text;
		this.TextLabelText = text;
		// pendingText takes the label's processed text rather than the raw string, so later length
		// checks compare against what the label reports.
		this.pendingText = this.TextLabelText;
		
		// On Android the full text stays on the label with no typing animation.
		if (Application.platform == RuntimePlatform.Android)
			return;
		
		this.TextLabelText = string.Empty;
		this.InvokeRepeating("ShowTextNextCharacter", 0f, CHAR_ANIM_DURATION);
	}

	public void ClearText()
	{
		this.TextLabelText = string.Empty;
	}

	public void CompleteTextAnim()
	{
		this.TextLabelText = this.pendingText;
	}

	private void ShowTextNextCharacter()
	{
		if (!TextAnimComplete)
		{
			// Appends the character at the index equal to the current length. For example, with
			// "Hi" pending and "H" shown, index 1 adds 'i'.
			this.TextLabelText += this.pendingText[this.TextLabelTextLength];
		}
		else
		{
			this.CancelInvoke("ShowTextNextCharacter");
		}
	}

	private void Udate()
	{ 
	}

	private void UpdateShowTextNextCharacter()
	{
		if (this.TextAnimComplete)
			return;
			
		if (charAnimTimer <= 0)
		{
			charAnimTimer = CHAR_ANIM_DURATION;
			this.TextLabelText += this.pendingText[this.TextLabelTextLength];
		}
		
		charAnimTimer -= Time.deltaTime;
	}

	public bool HasNextButton
	{
		get
		{ 
			return this.NextButton.activeInHierarchy; 
		}
		set
		{ 
			this.NextButton.SetActive(value); 
		}
	}

	private void InitNextButton()
	{
		UIButtonMessage mb = this.NextButton.GetComponent<UIButtonMessage>();
		if(mb == null)
		{
			mb = this.NextButton.gameObject.AddComponent<UIButtonMessage>();
		}
		// Clicks on NextButton are sent as a message to OnNextButtonClicked on this object.
		mb.functionName = "OnNextButtonClicked";
		mb.target = this.gameObject;
	}

	private void OnNextButtonClicked()
	{
		if (NextButtonClicked != null)
			NextButtonClicked(this, EventArgs.Empty);
	}

	public string CharacterPictureName
	{
		get
		{
			return characterPictureName;
		}
		set
		{
			characterPictureName = value;
			Texture newTexture = Resources.Load(value) as Texture;
			// The old portrait is unloaded only when the new one differs, so setting the same name
			// again keeps it loaded.
			if (CharacterTexture != newTexture)
				this.UnloadCharacterTextureAsset();

			CharacterTexture = newTexture;
		}
	}

	public void OnDestroy()
	{
		this.UnloadCharacterTextureAsset();
	}
	
	protected void UnloadCharacterTextureAsset()
	{
		Resources.UnloadAsset(CharacterTexture);
	}
}

using UnityEngine;

/// <summary>
/// A texture widget that shows an icon by name: setting spriteName loads the texture of that name
/// from the icons folder of Resources. An empty or unknown name leaves the widget blank.
/// </summary>
public class LoadTexture : UITexture
{
	public const string ICON_PATH = "UITextures/icons/";

	/// <summary>
	/// The texture the widget was made with; its name can be given back to spriteName.
	/// </summary>
	public Texture defaultTexture;

	[SerializeField] string mSpriteName;

	public string spriteName
	{
		get { return mSpriteName; }
		set
		{
			mSpriteName = value;
			mainTexture = string.IsNullOrEmpty(value) ? null : Resources.Load(ICON_PATH + value, typeof(Texture2D)) as Texture2D;
		}
	}
}

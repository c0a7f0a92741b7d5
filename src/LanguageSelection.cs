/*
 * Fills the required popup list with the names of the localization's language assets and selects
 * the current language. When the popup changes, it sets Localization's current language to the
 * chosen name.
 */
using UnityEngine;

/// <summary>
/// Language selection screen sample.
/// </summary>

[RequireComponent(typeof(UIPopupList))]
[AddComponentMenu("NGUI/Interaction/Language Selection")]
public class LanguageSelection : MonoBehaviour
{
	UIPopupList mList;

	void Start ()
	{
		mList = GetComponent<UIPopupList>();
		UpdateList();

		mList.eventReceiver = gameObject;
		mList.functionName = "OnLanguageSelection";
	}

	void UpdateList ()
	{
		// With no localization instance or no languages, the popup keeps whatever items it already
		// had.
		if (Localization.instance != null && Localization.instance.languages != null && Localization.instance.languages.Length > 0)
		{
			mList.items.Clear();
			
			for (int i = 0, imax = Localization.instance.languages.Length; i < imax; ++i)
			{
				TextAsset asset = Localization.instance.languages[i];

				// Null entries are skipped, so popup positions need not match language indices.
				if (asset != null)
				{
					mList.items.Add(asset.name);
				}
			}
			mList.selection = Localization.instance.currentLanguage;
		}
	}

	/// <summary>
	/// Trigger the OnLanguageSelection event on change.
	/// </summary>

	void OnLanguageSelection (string language)
	{
		if (Localization.instance != null) Localization.instance.currentLanguage = language;
	}
}

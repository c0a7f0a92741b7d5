/// <summary>
/// FTEGuidanceTaskVO represents task specific for open-field FTE. Only text, avatars and other configurations
/// are kept in here. Game logic should be handled by commands/mediators.
/// </summary>
public class FTEGuidanceTaskVO : GuidanceTaskVO
{
	public FTEGuidanceTaskVO() : base() {}

	/// <summary>
	/// Hides the base AddStep with new, so only calls made through this type get localized text.
	/// The text is looked up under "fte.avatar." plus the key. Null text is passed on unchanged.
	/// </summary>
	public new GuidanceStepVO AddStep(string text, GuidanceHighlightedObjectVO highlightedObject = null,
	                                  string readyNotificationName = null, string completeNotificationName = null,
	                                  string initNotificationName = null, GuidanceAvatarSettingsVO avatarSettings = null,
	                                  string biID = null, string finishNotification = null)
	{
		if (text != null)
		{
			text = PrivetorUtilities.DI18n.T("fte.avatar." + text);
		}

		return base.AddStep(text, highlightedObject, readyNotificationName, completeNotificationName,
		                    initNotificationName, avatarSettings, biID, finishNotification);
	}
}

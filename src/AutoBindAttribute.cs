/// <summary>
/// The kinds of object an [AutoBind(path, kind)] field names (AutoBind itself binds by field
/// name and type).
/// </summary>
public static class AutoBindAttribute
{
	public enum eBindType
	{
		GAME_OBJECT,
		UI_LABEL,
		UI_SPRITE,
		UI_TEXTURE,
		UI_IMAGE_BUTTON,
		DM_DRAGONPROPZ_ITEM,
		DM_ADV_PROPTERIES_ADV_ITEM_LIST,
	}
}

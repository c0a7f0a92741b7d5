/**
 * Constants for sounds.
 */
public class SoundName
{
	/// <summary>
	/// Each root ends in a slash, so prefixing a name gives a path such as SFX/modal_open. As
	/// consts, the joined strings are built at compile time.
	/// </summary>
	public const string SFX_ROOT 	= "SFX/";
	public const string BGM_ROOT 	= "BGM/";
	public const string FEMALE_ROOT	= "FEMALE/";
	public const string DRAGON_ROOT	= "DRAGON/";
	
	/// <summary>
	/// Most OPEN_ names below spell out open_ literally rather than building it from this constant,
	/// so editing it does not change them.
	/// </summary>
	public const string BUILD_PREFIX = "open_";
	
	public const string MODAL_OPEN 		= SFX_ROOT + "modal_open";
	public const string ON_TAP 			= SFX_ROOT + "on_tap";
	public const string NEW_MESSAGE 	= SFX_ROOT + "new_message";
	
	public const string OPEN_FACTORY 			= SFX_ROOT + "open_factory";
	public const string OPEN_FARM 				= SFX_ROOT + "open_farm";
	public const string OPEN_FORTRESS 			= SFX_ROOT + "open_fortress";
	public const string OPEN_GARRISON 			= SFX_ROOT + "open_garrison";
	public const string OPEN_HOME 				= SFX_ROOT + "open_home";
	public const string OPEN_LUMBERMILL 		= SFX_ROOT + "open_lumbermill";
	public const string OPEN_METALSMITH 		= SFX_ROOT + "open_metalsmith";
	public const string OPEN_MINE 				= SFX_ROOT + "open_mine";
	public const string OPEN_MUSTER_POINT 		= SFX_ROOT + "open_muster_point";
	public const string OPEN_OFFICERS_QUARTERS 	= SFX_ROOT + "open_officers_quarters";
	public const string OPEN_QUARRY 			= SFX_ROOT + "open_quarry";
	public const string OPEN_ROOKERY 			= SFX_ROOT + "open_rookery";
	public const string OPEN_SCIENCE_CENTER		= SFX_ROOT + "open_science_center";
	public const string OPEN_SENTINAL 			= SFX_ROOT + "opensentinal";
	public const string OPEN_STORAGE_VAULT 		= SFX_ROOT + "open_storage_vault";
	public const string OPEN_THEATER 			= SFX_ROOT + "open_theater";
	public const string OPEN_WALL 				= SFX_ROOT + "open_wall";
	
	public const string USE_SPEEDUP 			= SFX_ROOT + "use_speedup";
	
	/// <summary>
	/// Unlike the effects around it, this one sits under FEMALE_ROOT and resolves to
	/// FEMALE/quest_completed.
	/// </summary>
	public const string QUEST_COMPLETED = FEMALE_ROOT + "quest_completed";
	/// <summary>
	/// The constant names differ from the file names: OPEN_OFFER resolves to SFX/chest_open and
	/// GET_OFFER to SFX/purchase_complete.
	/// </summary>
	public const string OPEN_OFFER = SFX_ROOT + "chest_open";
	public const string GET_OFFER = SFX_ROOT + "purchase_complete";
}

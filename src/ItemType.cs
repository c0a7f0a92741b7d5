/// <summary>
/// Category identifiers for items, held as public static strings rather than constants, so any code
/// can reassign them at run time.
/// </summary>
public class ItemType {
	public static string featured = "featured";
	public static string resource = "resource";
	//加速消耗
	public static string speedup = "speedup";
	//常规
	public static string general = "general";
	//宝箱
	public static string chest = "chest";
	public static string armor = "armor";
	public static string dragonitems = "dragon_actions";
	//ava加速
	public static string speedup_AvA = "speedup_AvA";
	//ava消耗物品
	public static string general_AvA = "general_AvA";
	//ava buff
	public static string boost_AvA = "boost_AvA";
}

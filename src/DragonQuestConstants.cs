/*
 * Fixed names, scene and resource paths, colors and the minimum dragon level used by the dragon
 * quest feature; the ticket item string appears twice, as quest item and refresh item, with the
 * same value.
 */
using UnityEngine;
public class DragonQuestConstants
{
	public const string EntryName = "dragonquest_entry";
	public const string EntryPath = "Scenes/City/Buildings/dragonquest_entry";
	public const string DragonQuestItemName = "DragonQuestTicket";
	public const int DragonMinLevel = 4;
	public const string DragonQuestJobName = "dragon_train";
	public const string DragonQuestRefreshItemName = "DragonQuestTicket";
	/// <summary>
	/// Static but not readonly, so an assignment anywhere changes the color for all readers.
	/// </summary>
	public static Color EntryDisabledColor = new Color(0.5f,0.5f,0.5f);
	public static Color EntryEnabledColor = new Color(1f,1f,1f);
	public const string WorkEffectPath = "Dragon/Effects/";
	public const string WorkEffectName = "_work_effect";
	public const string WorkEffectBabyPostfix = "_baby";
	public const string DragonIconRoot = "UITextures/dragon_quest/dragon_quest_";
}

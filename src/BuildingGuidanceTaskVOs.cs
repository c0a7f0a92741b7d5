/*
 * Defines the building guidance tasks and groups them into three variants keyed "1", "2" and "3",
 * each mapping a building-and-level key to a task object. Every task class derives from
 * BuildingGuidanceTaskVO and adds its steps in its own constructor, so a task is complete as soon
 * as new returns. BuildingGuidanceTaskVO hides the base AddStep so that each step's text key gets
 * the "guidance.building." prefix before it reaches GuidanceTaskVO. The variants reuse the same
 * task classes but attach them to different level keys, so a variant changes which key a task sits
 * under, not the steps that task holds.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the variant map and the nested task classes, so code outside refers to a task by its
/// qualified name, such as BuildingGuidanceTaskVOs.DragonKeep2.
/// </summary>
public class BuildingGuidanceTaskVOs
{
    public const string GUIDANCE_TASK_ID_PREFIX = "building_";

	public BuildingGuidanceTaskVOs() {}	

	/// <summary>
	/// Outer keys are the variant ids "1", "2" and "3". Inner keys join a building name with a
	/// level, for example "city_DragonKeep_4" or "Sentinel_7", and each inner value is the task for
	/// that key.
	/// </summary>
	public static IDictionary<string, IDictionary<string, GuidanceTaskVO>> GuidancesSplitTestMap
	{
		// In variant "1", DragonKeepN and ScienceCenterN sit at level N. Variant "2" doubles that
		// level and variant "3" triples it, so DragonKeep5 is keyed at city_DragonKeep_5, _10 and
		// _15. Sentinel levels follow n*N-(n-1) for variant n, so Sentinel4 is keyed at
		// Sentinel_4, Sentinel_7 and Sentinel_10. The three other-dragon keeps and both garrison
		// entries use the same keys in every variant.
		get {
			// The getter builds the whole nested dictionary on every read, so each access runs
			// every task constructor again and returns distinct objects. Changes made to one
			// returned dictionary or task are not visible through the next read.
			return new Dictionary<string, IDictionary<string, GuidanceTaskVO>>
			{
				{ "1", new Dictionary<string, GuidanceTaskVO>
					{
						{ "city_DragonKeep_2", new DragonKeep2() },
						{ "city_DragonKeep_3", new DragonKeep3() },
						{ "city_DragonKeep_4", new DragonKeep4() },
						{ "city_DragonKeep_5", new DragonKeep5() },
						{ "city_DragonKeep_6", new DragonKeep6() },
						{ "city_DragonKeep_7", new DragonKeep7() },
						{ "city_DragonKeep_8", new DragonKeep8() },
						{ "city_DragonKeep_9", new DragonKeep9() },

						{ "waterdragon_WaterDragonKeep_2", new WaterDragonKeep() },
						{ "nightshadedragon_NightshadeDragonKeep_2", new NightshadeDragonKeep() },
						{ "stonedragon_EarthDragonKeep_2", new StoneDragonKeep() },

						{ "ScienceCenter_3", new ScienceCenter3() },
						{ "ScienceCenter_4", new ScienceCenter4() },
						{ "ScienceCenter_5", new ScienceCenter5() },
						{ "ScienceCenter_6", new ScienceCenter6() },
						{ "ScienceCenter_7", new ScienceCenter7() },
						{ "ScienceCenter_8", new ScienceCenter8() },
						{ "ScienceCenter_9", new ScienceCenter9() },

						{ "Sentinel_2", new Sentinel2() },
						{ "Sentinel_3", new Sentinel3() },
						{ "Sentinel_4", new Sentinel4() },
						{ "Sentinel_5", new Sentinel5() },
						{ "Sentinel_6", new Sentinel6() },
						{ "Sentinel_7", new Sentinel7() },
						{ "Sentinel_8", new Sentinel8() },
						{ "Sentinel_9", new Sentinel9() },

						{ "city_Garrison_1", new Garrison1() },
						{ "waterdragon_Garrison_1", new OutpostGarrison() }
					}
				},
				{ "2", new Dictionary<string, GuidanceTaskVO>
					{
						{ "city_DragonKeep_4", new DragonKeep2() },
						{ "city_DragonKeep_6", new DragonKeep3() },
						{ "city_DragonKeep_8", new DragonKeep4() },
						{ "city_DragonKeep_10", new DragonKeep5() },
						{ "city_DragonKeep_12", new DragonKeep6() },
						{ "city_DragonKeep_14", new DragonKeep7() },
						{ "city_DragonKeep_16", new DragonKeep8() },
						{ "city_DragonKeep_18", new DragonKeep9() },

						{ "waterdragon_WaterDragonKeep_2", new WaterDragonKeep() },
						{ "nightshadedragon_NightshadeDragonKeep_2", new NightshadeDragonKeep() },
						{ "stonedragon_EarthDragonKeep_2", new StoneDragonKeep () },

						{ "ScienceCenter_6", new ScienceCenter3() },
						{ "ScienceCenter_8", new ScienceCenter4() },
						{ "ScienceCenter_10", new ScienceCenter5() },
						{ "ScienceCenter_12", new ScienceCenter6() },
						{ "ScienceCenter_14", new ScienceCenter7() },
						{ "ScienceCenter_16", new ScienceCenter8() },
						{ "ScienceCenter_18", new ScienceCenter9() },

						{ "Sentinel_3", new Sentinel2() },
						{ "Sentinel_5", new Sentinel3() },
						{ "Sentinel_7", new Sentinel4() },
						{ "Sentinel_9", new Sentinel5() },
						{ "Sentinel_11", new Sentinel6() },
						{ "Sentinel_13", new Sentinel7() },
						{ "Sentinel_15", new Sentinel8() },
						{ "Sentinel_17", new Sentinel9() },

						{ "city_Garrison_1", new Garrison1() },
						{ "waterdragon_Garrison_1", new OutpostGarrison() }
					}
				},
				{ "3", new Dictionary<string, GuidanceTaskVO>
				{
						{ "city_DragonKeep_6", new DragonKeep2() },
						{ "city_DragonKeep_9", new DragonKeep3() },
						{ "city_DragonKeep_12", new DragonKeep4() },
						{ "city_DragonKeep_15", new DragonKeep5() },
						{ "city_DragonKeep_18", new DragonKeep6() },
						{ "city_DragonKeep_21", new DragonKeep7() },
						{ "city_DragonKeep_24", new DragonKeep8() },
						{ "city_DragonKeep_27", new DragonKeep9() },

						{ "waterdragon_WaterDragonKeep_2", new WaterDragonKeep() },
						{ "nightshadedragon_NightshadeDragonKeep_2", new NightshadeDragonKeep() },
						{ "stonedragon_EarthDragonKeep_2", new StoneDragonKeep() },

						{ "ScienceCenter_9", new ScienceCenter3() },
						{ "ScienceCenter_12", new ScienceCenter4() },
						{ "ScienceCenter_15", new ScienceCenter5() },
						{ "ScienceCenter_18", new ScienceCenter6() },
						{ "ScienceCenter_21", new ScienceCenter7() },
						{ "ScienceCenter_24", new ScienceCenter8() },
						{ "ScienceCenter_27", new ScienceCenter9() },

						{ "Sentinel_4", new Sentinel2() },
						{ "Sentinel_7", new Sentinel3() },
						{ "Sentinel_10", new Sentinel4() },
						{ "Sentinel_13", new Sentinel5() },
						{ "Sentinel_16", new Sentinel6() },
						{ "Sentinel_19", new Sentinel7() },
						{ "Sentinel_22", new Sentinel8() },
						{ "Sentinel_25", new Sentinel9() },

						{ "city_Garrison_1", new Garrison1() },
						{ "waterdragon_Garrison_1", new OutpostGarrison() }
					}
				}
			};
		}
	}
	
    /// <summary>
    /// Base for every task class in this holder. Its only member is the AddStep that prefixes the
    /// text key.
    /// </summary>
    public class BuildingGuidanceTaskVO : GuidanceTaskVO
    {
        /// <summary>
        /// Declared with new, so it hides GuidanceTaskVO.AddStep rather than overriding it. The
        /// calls in the subclass constructors bind to this version at compile time, but a call made
        /// through a GuidanceTaskVO-typed reference reaches the base method and skips the prefix.
        /// Every argument is forwarded by parameter name.
        /// </summary>
        new public GuidanceStepVO AddStep(string text, GuidanceHighlightedObjectVO highlightedObject = null,
                                          string readyNotificationName = null, string completeNotificationName = null,
                                          string initNotificationName = null, GuidanceAvatarSettingsVO avatarSettings = null,
                                          string biID = null, string finishNotificationName = null)
        {
            // A null text stays null instead of becoming the bare prefix.
            if (text != null)
            {
                // Turns a short key into the full one, for example "dragonkeep_2.a" becomes
                // "guidance.building.dragonkeep_2.a". Callers in this holder therefore pass keys
                // without the prefix.
                text = "guidance.building." + text;
            }

            // Returns the base method's step unchanged; the constructors below ignore the returned
            // value.
            return base.AddStep(text: text,
                                highlightedObject: highlightedObject,
                                readyNotificationName: readyNotificationName,
                                completeNotificationName: completeNotificationName,
                                initNotificationName: initNotificationName,
                                avatarSettings: avatarSettings,
                                biID: biID,
								finishNotificationName: finishNotificationName);
        }

    }

    /// <summary>
    /// This two-step task is mapped as the first city DragonKeep entry in each variant.
    /// </summary>
    public class DragonKeep2 : BuildingGuidanceTaskVO
    {
        public DragonKeep2()
        {
            // Unlike DragonKeep3 to DragonKeep9, this first step also names the init notification
            // "show_dragon_clickable_dragon". As in every task here, only the first step carries
            // avatar settings, and the "b" step passes none.
            AddStep("dragonkeep_2.a", initNotificationName: "show_dragon_clickable_dragon",avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/cassandra"));
            AddStep("dragonkeep_2.b");
        }

    }

    /// <summary>
    /// DragonKeep3 through DragonKeep9 share one shape and differ only in the level inside their
    /// keys. Each has an "a" step with the cassandra avatar texture at ScreenBottomPositionOffset,
    /// followed by a plain "b" step.
    /// </summary>
    public class DragonKeep3 : BuildingGuidanceTaskVO
    {
        public DragonKeep3()
        {
            AddStep("dragonkeep_3.a", avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/cassandra"));
            AddStep("dragonkeep_3.b");
        }
    }

    public class DragonKeep4 : BuildingGuidanceTaskVO
    {
        public DragonKeep4()
        {
            AddStep("dragonkeep_4.a", avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/cassandra"));
            AddStep("dragonkeep_4.b");
        }

    }

    public class DragonKeep5 : BuildingGuidanceTaskVO
    {
        public DragonKeep5()
        {
            AddStep("dragonkeep_5.a", avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/cassandra"));
            AddStep("dragonkeep_5.b");
        }

    }

    public class DragonKeep6 : BuildingGuidanceTaskVO
    {
        public DragonKeep6()
        {
            AddStep("dragonkeep_6.a", avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/cassandra"));
            AddStep("dragonkeep_6.b");
        }

    }

    public class DragonKeep7 : BuildingGuidanceTaskVO
    {
        public DragonKeep7()
        {
            AddStep("dragonkeep_7.a", avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/cassandra"));
            AddStep("dragonkeep_7.b");
        }

    }

    public class DragonKeep8 : BuildingGuidanceTaskVO
    {
        public DragonKeep8()
        {
            AddStep("dragonkeep_8.a", avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/cassandra"));
            AddStep("dragonkeep_8.b");
        }

    }

    /// <summary>
    /// DragonKeep9 is the highest DragonKeep task and is keyed at city_DragonKeep_9, _18 or _27
    /// depending on the variant.
    /// </summary>
    public class DragonKeep9 : BuildingGuidanceTaskVO
    {
        public DragonKeep9()
        {
            AddStep("dragonkeep_9.a", avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/cassandra"));
            AddStep("dragonkeep_9.b");
        }

    }

    /// <summary>
    /// ScienceCenter3 through ScienceCenter9 follow the same two-step shape as the DragonKeep
    /// tasks, but the first step uses the daedalus avatar texture.
    /// </summary>
    public class ScienceCenter3 : BuildingGuidanceTaskVO
    {
        public ScienceCenter3()
        {
            AddStep("sciencecenter_3.a", avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/daedalus"));
            AddStep("sciencecenter_3.b");
        }

    }

    public class ScienceCenter4 : BuildingGuidanceTaskVO
    {
        public ScienceCenter4()
        {
            AddStep("sciencecenter_4.a", avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/daedalus"));
            AddStep("sciencecenter_4.b");
        }
    }

    public class ScienceCenter5 : BuildingGuidanceTaskVO
    {
        public ScienceCenter5()
        {
            AddStep("sciencecenter_5.a", avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/daedalus"));
            AddStep("sciencecenter_5.b");
        }

    }

    public class ScienceCenter6 : BuildingGuidanceTaskVO
    {
        public ScienceCenter6()
        {
            AddStep("sciencecenter_6.a", avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/daedalus"));
            AddStep("sciencecenter_6.b");
        }

    }

    public class ScienceCenter7 : BuildingGuidanceTaskVO
    {
        public ScienceCenter7()
        {
            AddStep("sciencecenter_7.a", avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/daedalus"));
            AddStep("sciencecenter_7.b");
        }

    }

    public class ScienceCenter8 : BuildingGuidanceTaskVO
    {
        public ScienceCenter8()
        {
            AddStep("sciencecenter_8.a", avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/daedalus"));
            AddStep("sciencecenter_8.b");
        }

    }

    /// <summary>
    /// ScienceCenter9 is keyed at ScienceCenter_9, _18 or _27 depending on the variant.
    /// </summary>
    public class ScienceCenter9 : BuildingGuidanceTaskVO
    {
        public ScienceCenter9()
        {
            AddStep("sciencecenter_9.a", avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/daedalus"));
            AddStep("sciencecenter_9.b");
        }

    }

    /// <summary>
    /// Sentinel2 through Sentinel9 repeat the same two-step shape with the allecto avatar texture.
    /// Their map levels follow the offset formula described above rather than plain multiples.
    /// </summary>
    public class Sentinel2 : BuildingGuidanceTaskVO
    {
        public Sentinel2()
        {
            AddStep("sentinel_2.a", avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/allecto"));
            AddStep("sentinel_2.b");
        }
    }

    public class Sentinel3 : BuildingGuidanceTaskVO
    {
        public Sentinel3()
        {
            AddStep("sentinel_3.a", avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/allecto"));
            AddStep("sentinel_3.b");
        }
    }

    public class Sentinel4 : BuildingGuidanceTaskVO
    {
        public Sentinel4()
        {
            AddStep("sentinel_4.a", avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/allecto"));
            AddStep("sentinel_4.b");
        }
    }

    public class Sentinel5 : BuildingGuidanceTaskVO
    {
        public Sentinel5()
        {
            AddStep("sentinel_5.a", avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/allecto"));
            AddStep("sentinel_5.b");
        }
    }

    public class Sentinel6 : BuildingGuidanceTaskVO
    {
        public Sentinel6()
        {
            AddStep("sentinel_6.a", avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/allecto"));
            AddStep("sentinel_6.b");
        }
    }

    public class Sentinel7 : BuildingGuidanceTaskVO
    {
        public Sentinel7()
        {
            AddStep("sentinel_7.a", avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/allecto"));
            AddStep("sentinel_7.b");
        }
    }

    public class Sentinel8 : BuildingGuidanceTaskVO
    {
        public Sentinel8()
        {
            AddStep("sentinel_8.a", avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/allecto"));
            AddStep("sentinel_8.b");
        }
    }

    /// <summary>
    /// Sentinel9 is keyed at Sentinel_9, _17 or _25 depending on the variant.
    /// </summary>
    public class Sentinel9 : BuildingGuidanceTaskVO
    {
        public Sentinel9()
        {
            AddStep("sentinel_9.a", avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/allecto"));
            AddStep("sentinel_9.b");
        }
    }

    /// <summary>
    /// This five-step task, "a" to "e", is keyed as "city_Garrison_1" in every variant. The allecto
    /// avatar is set on the first step only.
    /// </summary>
    public class Garrison1 : BuildingGuidanceTaskVO
    {
        public Garrison1()
        {
            AddStep("garrison_1.a", avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/allecto"));
            AddStep("garrison_1.b");
            AddStep("garrison_1.c");
            AddStep("garrison_1.d");
            AddStep("garrison_1.e");
        }
    }

	/// <summary>
	/// Keyed as "waterdragon_Garrison_1" in every variant. Its keys use a hyphen, so the full first
	/// key becomes "guidance.building.outpost-garrison.a".
	/// </summary>
	public class OutpostGarrison : BuildingGuidanceTaskVO
	{
		public OutpostGarrison()
		{
			AddStep("outpost-garrison.a", avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/allecto"));
			AddStep("outpost-garrison.b");
			AddStep("outpost-garrison.c");
		}
	}

    /// <summary>
    /// Four steps, "a" to "d", with the allecto avatar texture on the first step.
    /// </summary>
    public class OfficersQuarters1 : BuildingGuidanceTaskVO
    {
        public OfficersQuarters1()
        {
            AddStep("officersquarters_1.a", avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/allecto"));
            AddStep("officersquarters_1.b");
            AddStep("officersquarters_1.c");
            AddStep("officersquarters_1.d");
        }
    }

    /// <summary>
    /// This three-step task uses the cassandra avatar on its first step. It is keyed at
    /// "waterdragon_WaterDragonKeep_2" in all three variants, so unlike the city keep its level is
    /// not scaled.
    /// </summary>
    public class WaterDragonKeep : BuildingGuidanceTaskVO
    {
        public WaterDragonKeep()
        {
            AddStep("waterdragonkeep.a", avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/cassandra"));
            AddStep("waterdragonkeep.b");
            AddStep("waterdragonkeep.c");
        }
    }

    /// <summary>
    /// Has the same three-step shape as WaterDragonKeep and is keyed at
    /// "nightshadedragon_NightshadeDragonKeep_2" in every variant.
    /// </summary>
    public class NightshadeDragonKeep : BuildingGuidanceTaskVO
    {
        public NightshadeDragonKeep()
        {
            AddStep("nightshadedragonkeep.a", avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/cassandra"));
            AddStep("nightshadedragonkeep.b");
            AddStep("nightshadedragonkeep.c");
        }
    }

    /// <summary>
    /// Its map key reads "stonedragon_EarthDragonKeep_2", while its text keys use
    /// "stonedragonkeep". The three-step shape matches the other dragon keeps.
    /// </summary>
    public class StoneDragonKeep : BuildingGuidanceTaskVO
    {
        public StoneDragonKeep()
        {
            AddStep("stonedragonkeep.a", avatarSettings: new GuidanceAvatarSettingsVO(GuidanceAvatarPosition.ScreenBottomPositionOffset, "UITextures/quest_avatar/cassandra"));
            AddStep("stonedragonkeep.b");
            AddStep("stonedragonkeep.c");
        }
    }
}

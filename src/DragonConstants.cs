/*
 * Holds static lookup data for dragons, keyed mostly by the name strings declared as constants
 * further down, plus helpers that translate between those names, keep names, numeric ids,
 * shorthand codes and skill text keys. DRAGONS, DRAGON_IDS and the private TransForms list share
 * one order, so an index or id from one lines up with the others. The visual tables cover only
 * some dragons, so callers must handle missing keys. The helpers keep no state; all tables are
 * built once by the static initializer.
 */
using System.Collections.Generic;
using comm;
public class DragonConstants
{
    /// <summary>
    /// Sorts each dragon name into one of three role strings: GreatDragon and EarthDragon give
    /// "dragontank", WaterDragon gives "dragonhealer", and the other seven give "dragondps".
    /// </summary>
    public static readonly Dictionary<string, string> DRAGON_PVP_TYPES = new Dictionary<string, string>
    {
        { "GreatDragon", "dragontank" },
        { "WaterDragon", "dragonhealer" },
        { "NightshadeDragon", "dragondps" },
        { "EarthDragon", "dragontank" },
        { "FireDragon", "dragondps" },
        { "ToxicDragon", "dragondps" },
        { "FrostDragon", "dragondps" },
        { "DarkDragon", "dragondps" },
        { "SilverDragon", "dragondps" },
        { "VoidDragon", "dragondps" },
    };
    /// <summary>
    /// The order of this list is the shared order: TransformatCount uses IndexOf here to pick from
    /// TransForms, and DRAGON_IDS numbers the same names 1 to 10 in this sequence.
    /// </summary>
    public static readonly List<string> DRAGONS = new List<string>
    {
        "GreatDragon",
        "WaterDragon",
        "NightshadeDragon",
        "EarthDragon",
        "FireDragon",
        "ToxicDragon",
        "FrostDragon",
        "DarkDragon",
        "SilverDragon",
        "VoidDragon"
    };
    /// <summary>
    /// Ids run 1 to 10 in DRAGONS order and are the same numbers GetSkillName switches on, e.g.
    /// FrostDragon gives 7 and thus the frostdragonskillname key.
    /// </summary>
    public static readonly Dictionary<string, int> DRAGON_IDS = new Dictionary<string, int>
    {
        {"GreatDragon", 1},
        {"WaterDragon", 2},
        {"NightshadeDragon", 3},
        {"EarthDragon", 4},
        {"FireDragon", 5},
        {"ToxicDragon", 6},
        {"FrostDragon", 7},
        {"DarkDragon", 8},
        {"SilverDragon", 9},
        {"VoidDragon", 10}
    };
    /// <summary>
    /// Translates the comm DragonType enum to name strings; ZERO_DRAGON yields an empty string, and
    /// DARK_DRAGON uses BLACK_DRAGON, whose value is "DarkDragon". The constants can be used before
    /// their declarations because const values are fixed at compile time, not by static initializer
    /// order.
    /// </summary>
    public static readonly Dictionary<DragonType, string> RustDRAGON = new Dictionary<DragonType, string>
    {
        {DragonType.ZERO_DRAGON, string.Empty},
        {DragonType.GREAT_DRAGON, GREAT_DRAGON},
        {DragonType.WATER_DRAGON, WATER_DRAGON},
        {DragonType.NIGHTSHADE_DRAGON, NIGHTSHADE_DRAGON},
        {DragonType.EARTH_DRAGON, EARTH_DRAGON},
        {DragonType.FIRE_DRAGON, FIRE_DRAGON},
        {DragonType.TOXIC_DRAGON, TOXIC_DRAGON},
        {DragonType.FROST_DRAGON, FROST_DRAGON},
        {DragonType.DARK_DRAGON, BLACK_DRAGON},
        {DragonType.SILVER_DRAGON, SILVER_DRAGON},
        {DragonType.VOID_DRAGON, VOID_DRAGON}
    };
    /// <summary>
    /// Parallel to DRAGONS by index, one entry per dragon; every entry is 2, so TransformatCount
    /// returns 2 for any listed name. A name added to DRAGONS without a matching entry here makes
    /// its lookup go out of range.
    /// </summary>
    private static readonly List<int> TransForms = new List<int>
    {
        2,
        2,
        2,
        2,
        2,
        2,
        2,
        2,
        2,
        2
    };
    public const int DRAGON_SLOTS = 12;

    public const string GREAT_DRAGON_LEVELS = "great_dragon_levels";

    /// <summary>
    /// Armor slot strings are upper-case and differ from the lower-case piece names used as keys in
    /// armorGender.
    /// </summary>
    public const string HEAD_ARMOR = "HEAD";

    public const string LEG_ARMOR = "LEG";

    public const string BODY_ARMOR = "BODY";

    public const string TAIL_ARMOR = "TAIL";

    /// <summary>
    /// Every table and switch in this class matches these exact, case-sensitive strings, except
    /// _dragonType2Shorthand, which uses their lower-case forms.
    /// </summary>
    public const string GREAT_DRAGON = "GreatDragon";
    public const string WATER_DRAGON = "WaterDragon";
    public const string NIGHTSHADE_DRAGON = "NightshadeDragon";
    public const string EARTH_DRAGON = "EarthDragon";
    public const string FIRE_DRAGON = "FireDragon";
    public const string TOXIC_DRAGON = "ToxicDragon";
    public const string FROST_DRAGON = "FrostDragon";
    public const string BLACK_DRAGON = "DarkDragon";
    public const string SILVER_DRAGON = "SilverDragon";
    public const string VOID_DRAGON = "VoidDragon";

    /// <summary>
    /// Maps a language code (de, es, pt, fr) to an "m" or "f" marker for each of four armor pieces;
    /// both keys must exist, since the indexer throws on any other language or piece name.
    /// </summary>
    public static Dictionary<string, Dictionary<string, string>> armorGender = new Dictionary<string, Dictionary<string, string>>() {
        {
            "de",
            new Dictionary<string,string>(){
                {"helmet", "m"},
                {"body", "f"},
                {"claw", "m"},
                {"tail", "m"}
            }
        },
        {
            "es",
            new Dictionary<string,string>(){
                {"helmet", "m"},
                {"body", "f"},
                {"claw", "m"},
                {"tail", "f"}
            }
        },
        {
            "pt",
            new Dictionary<string,string>(){
                {"helmet", "m"},
                {"body", "m"},
                {"claw", "m"},
                {"tail", "f"}
            }
        },
        {
            "fr",
            new Dictionary<string,string>(){
                {"helmet", "m"},
                {"body", "m"},
                {"claw", "m"},
                {"tail", "m"}
            }
        }
    };
    /// <summary>
    /// Covers only WaterDragon, NightshadeDragon and FireDragon, so any other name must be checked
    /// with ContainsKey or TryGetValue before reading.
    /// </summary>
    public static Dictionary<string, UnityEngine.Vector3> dragonEggPos = new Dictionary<string, UnityEngine.Vector3>() {
		{WATER_DRAGON, new UnityEngine.Vector3(0.13f, 0.5f, -0.16f)},
		{NIGHTSHADE_DRAGON, new UnityEngine.Vector3(0.05f, 0.5f, -0.05f)},
        {FIRE_DRAGON, new UnityEngine.Vector3(0.09f, 0.25f, 0.34f)}
    };
    /// <summary>
    /// Positions exist for four dragons only, Water, Nightshade, Earth and Fire, the same set as
    /// both prompt color tables; each y is 1.
    /// </summary>
    public static Dictionary<string, UnityEngine.Vector3> dragonPromptPos = new Dictionary<string, UnityEngine.Vector3>() {
		{WATER_DRAGON, new UnityEngine.Vector3(0.136f, 1f, 0.014f)},
		{NIGHTSHADE_DRAGON, new UnityEngine.Vector3(0.02f, 1f, 0.18f)},
        { EARTH_DRAGON, new UnityEngine.Vector3(0.14f, 1f, -0.18f) },
		{FIRE_DRAGON, new UnityEngine.Vector3(0.18f, 1f, 0.821f)}
    };
    /// <summary>
    /// Components are 0 to 255 values divided by 255f to reach Unity's 0 to 1 range, e.g. 141 /
    /// 255f is about 0.553; the fourth argument is alpha, so WaterDragon is about 0.78 opaque.
    /// </summary>
    public static Dictionary<string, UnityEngine.Color> dragonPromptColor1 = new Dictionary<string, UnityEngine.Color>() {
        {WATER_DRAGON, new UnityEngine.Color(141 / 255f, 191 / 255f, 204 / 255f, 200 / 255f)},
        {NIGHTSHADE_DRAGON, new UnityEngine.Color(93 / 255f, 167 / 255f, 100 / 255f, 1)},
        {EARTH_DRAGON, new UnityEngine.Color(154 / 255f, 130 / 255f, 80 / 255f, 180 / 255f)},
        {FIRE_DRAGON, new UnityEngine.Color(229 / 255f, 142 / 255f, 89 / 255f, 180 / 255f)}
    };
    /// <summary>
    /// WaterDragon and EarthDragon use the three-argument Color constructor, which sets alpha to 1,
    /// matching the explicit 1 of the other two.
    /// </summary>
    public static Dictionary<string, UnityEngine.Color> dragonPromptColor2 = new Dictionary<string, UnityEngine.Color>() {
        {WATER_DRAGON, new UnityEngine.Color(77 / 255f, 174 / 255f, 1)},
        {NIGHTSHADE_DRAGON, new UnityEngine.Color(75 / 255f, 135 / 255f, 35 / 255f, 1)},
        {EARTH_DRAGON, new UnityEngine.Color(178 / 255f, 144 / 255f, 0)},
        {FIRE_DRAGON, new UnityEngine.Color(234 / 255f, 121 / 255f, 52 / 255f, 1)}
    };
    /// <summary>
    /// Nine entries with no GreatDragon; FrostDragon, DarkDragon, SilverDragon and VoidDragon share
    /// one position.
    /// </summary>
    public static Dictionary<string, UnityEngine.Vector3> dragonBornFxPos = new Dictionary<string, UnityEngine.Vector3>() {
        {WATER_DRAGON, new UnityEngine.Vector3(3.25f, 1.10f, 1.2f)},
        {NIGHTSHADE_DRAGON, new UnityEngine.Vector3(1.46f, -0.27f, 1.8f)},
        {EARTH_DRAGON, new UnityEngine.Vector3(0.26f, -0.18f, 1.51f)},
        {FIRE_DRAGON, new UnityEngine.Vector3(0.29f, -0.82f, 1.32f)},
        {TOXIC_DRAGON, new UnityEngine.Vector3(2.38f, 0.41f, 0.5f)},
        { FROST_DRAGON, new UnityEngine.Vector3(2.38f, 0.58f, 1.70f) },
        {BLACK_DRAGON, new UnityEngine.Vector3(2.38f, 0.58f, 1.70f)},
        {SILVER_DRAGON, new UnityEngine.Vector3(2.38f, 0.58f, 1.70f)},
        {VOID_DRAGON, new UnityEngine.Vector3(2.38f, 0.58f, 1.70f)}
    };
    /// <summary>
    /// Same nine keys as dragonBornFxPos, but SilverDragon and VoidDragon reuse WaterDragon's
    /// values and DarkDragon reuses FrostDragon's, so dragons sharing a position do not all share a
    /// rotation.
    /// </summary>
    public static Dictionary<string, UnityEngine.Vector3> dragonBornFxRot = new Dictionary<string, UnityEngine.Vector3>() {
        {WATER_DRAGON,new UnityEngine.Vector3(303.5f,27.7f,7.1f)},
        {NIGHTSHADE_DRAGON, new UnityEngine.Vector3(294.0f, 0.32f, 12.0f)},
        {EARTH_DRAGON,new UnityEngine.Vector3(301f,335.85f, 4.8f)},
        {FIRE_DRAGON,new UnityEngine.Vector3(308.5f,336.26f, 4.8f)},
        {TOXIC_DRAGON, new UnityEngine.Vector3(307.9f, 331.5f, 17.9f)},
        {FROST_DRAGON, new UnityEngine.Vector3(305.35f, 1.38f, 23.7f)},
        {BLACK_DRAGON,new UnityEngine.Vector3(305.35f,1.38f,23.7f)},
        {SILVER_DRAGON,new UnityEngine.Vector3(303.5f,27.7f,7.1f)},
        {VOID_DRAGON, new UnityEngine.Vector3(303.5f, 27.7f, 7.1f)}
    };
    /// <summary>
    /// Only 0 gives "Baby"; every other value, negatives included, gives "Adult".
    /// </summary>
    public static string DragonAge(int transformat)
    {
        return transformat == 0 ? "Baby" : "Adult";
    }
    /// <summary>
    /// Only five dragons have a keep name, with GreatDragon mapping to plain "DragonKeep"; Toxic,
    /// Frost, Dark, Silver and Void, unknown names and null all fall through to null.
    /// </summary>
    public static string DragonType2DragonKeep(string dragonType)
    {
        switch (dragonType)
        {
            case GREAT_DRAGON:
                return "DragonKeep";
            case WATER_DRAGON:
                return "WaterDragonKeep";
            case NIGHTSHADE_DRAGON:
                return "NightshadeDragonKeep";
            case EARTH_DRAGON:
                return "EarthDragonKeep";
            case FIRE_DRAGON:
                return "FireDragonKeep";
        }
        return null;
    }
    /// <summary>
    /// Inverse of DragonType2DragonKeep over the same five pairs; any other input leaves ret null.
    /// </summary>
    public static string DragonKeep2DragonType(string dragonKeep)
    {
        string ret = null;
        switch(dragonKeep)
        {
        case "DragonKeep":
            ret = GREAT_DRAGON;
            break;
        case "WaterDragonKeep":
            ret = WATER_DRAGON;
            break;
        case "NightshadeDragonKeep":
            ret = NIGHTSHADE_DRAGON;
            break;
        case "EarthDragonKeep":
            ret = EARTH_DRAGON;
            break;
        case "FireDragonKeep":
            ret = FIRE_DRAGON;
            break;
        }
        return ret;
    }

    /// <summary>
    /// Keys are lower-cased names so lookups can ignore input casing; values are two-letter codes
    /// that the shorthand methods extend with a suffix.
    /// </summary>
    public static Dictionary<string,string> _dragonType2Shorthand = new Dictionary<string, string>(){
        {GREAT_DRAGON.ToLower(),"gt"},
        {WATER_DRAGON.ToLower(),"wt"},
        {NIGHTSHADE_DRAGON.ToLower(),"ns"},
        {EARTH_DRAGON.ToLower(),"et"},
        {FIRE_DRAGON.ToLower(),"fr"},
        {TOXIC_DRAGON.ToLower(),"tc"},
        {FROST_DRAGON.ToLower(),"ft"},
        {BLACK_DRAGON.ToLower(),"dk"},
        {SILVER_DRAGON.ToLower(),"sr"},
        {VOID_DRAGON.ToLower(),"vd"}
    };
    public static string DragonType2Shorthand(string dragontype){
        // Lower-casing first makes "FireDragon" and "firedragon" both give "frdg"; a null argument
        // throws NullReferenceException here.
        dragontype = dragontype.ToLower();
        if(_dragonType2Shorthand.ContainsKey(dragontype)){
            return _dragonType2Shorthand[dragontype]+"dg";
        }
        // Unknown names come back lower-cased rather than null, e.g. "Foo" gives "foo".
        return dragontype;
    }

    /// <summary>
    /// Builds a "dk"-suffixed code, e.g. "FireDragon" gives "frdk". ToxicDragon borrows
    /// NightshadeDragon's code ("nsdk") and FrostDragon borrows GreatDragon's ("gtdk"). Unlike
    /// DragonType2Shorthand there is no ContainsKey guard, so an unknown name throws
    /// KeyNotFoundException at the last return.
    /// </summary>
    public static string DragonType2SceneShorthand(string dragontype)
    {
        dragontype = dragontype.ToLower();
        if(dragontype == TOXIC_DRAGON.ToLower())
        {
            return _dragonType2Shorthand[NIGHTSHADE_DRAGON.ToLower()] + "dk";
        }
        else if (dragontype == FROST_DRAGON.ToLower())
        {
            return _dragonType2Shorthand[GREAT_DRAGON.ToLower()] + "dk";
        }
        return _dragonType2Shorthand[dragontype] + "dk";
    }

    /// <summary>
    /// IndexOf is case-sensitive and returns -1 for an unlisted name, which makes the TransForms
    /// indexer throw ArgumentOutOfRangeException.
    /// </summary>
    public static int TransformatCount(string dragonType)
    {
        return TransForms[DRAGONS.IndexOf(dragonType)];
    }

    /// <summary>
    /// Ids follow DRAGON_IDS numbering; anything outside 1 to 10 gives an empty string.
    /// </summary>
    public static string GetSkillName(int dragon_id)
    {
        switch (dragon_id)
        {
            case 1:
                return "dialogs.dragonkeep.skill.greatdragonskillname";
            case 2:
                return "dialogs.dragonkeep.skill.waterdragonskillname";
            case 3:
                return "dialogs.dragonkeep.skill.nightshadedragonskillname";
            case 4:
                return "dialogs.dragonkeep.skill.earthdragonskillname";
            case 5:
                return "dialogs.dragonkeep.skill.firedragonskillname";
            case 6:
                return "dialogs.dragonkeep.skill.toxicdragonskillname";
            case 7:
                return "dialogs.dragonkeep.skill.frostdragonskillname";
            case 8:
                return "dialogs.dragonkeep.skill.darkdragonskillname";
            case 9:
                return "dialogs.dragonkeep.skill.silverdragonskillname";
            case 10:
                return "dialogs.dragonkeep.skill.voiddragonskillname";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// The threshold drops by one percent of max_life per level: max_life 1000 at level 20 gives
    /// about 800, so life 799 counts as badly injured and 800 does not. At level 100 or above the
    /// threshold is zero or below, so non-negative life never qualifies, while negative levels
    /// raise it above max_life. The product is computed in float before widening to double, so
    /// exact boundaries can round.
    /// </summary>
    public static bool IsDragonInjuredBadly(int max_life, int life, int level)
    {
        double threshold = max_life * (1f - level * 0.01f);
        return life < threshold;
    }
}

/*
 * Holds constants, enums and lookup helpers for generals and skills. The helpers cast an int
 * quality to GeneralQuality, white 0 through orange 4, and map it to a hex color string, a Color,
 * a localized name or a boost rate. Each helper has a fallback for qualities outside 0–4.
 */
using UnityEngine;
using System;

public class GeneralConsts
{
    public const string GACHA_FREE_EVENT = "free_event";

    //liveops
    public const string GACHA_LIVEOPS_EVENT = "liveops_event";
    public const string GACHA_JACKPOT_EVENT = "jackpot_event";
    public const string GACHA_TIME_1_EVENT = "time_1_event";
    public const string GACHA_TIME_10_EVENT = "time_10_event";

    //inner event
    public const string GACHA_TIME_1_DEFAULT_EVENT = "time_1_default_event";
    public const string GACHA_TIME_10_DEFAULT_EVENT = "time_10_default_event";

    public enum GeneralDialogButtonStatus { RECRUITGENERAL, GENERALLIST, UPGRADEANDMERGE, ASSIGNGENERAL, BUILDINGDETAIL }

    public enum SkillType
    {
        amazon,
        zolmec,
        primus,
        solarian
    }

    public enum GeneralQuality
    {
        white = 0,
        green,
        blue,
        purple,
        orange
    };

    public enum SkillCategory
    {
        attack,
        range,
        speed,
        ranged_attack,
        load,
        defense,
        life,
        production,
        capacity,
        storage,
        hospital_limit,
        population,
        train_time,
        upkeep,
        recover_time,
        attack_march_speed,
        transport_march_speed,
        spy_march_speed,
        troop_limit,
        skillupgrade
    }

    /// <summary>
    /// Indexed by GeneralQuality value, with one entry for each of the five qualities; it is read
    /// through GetSkillQualityBoostRate.
    /// </summary>
    public static float[] skillQualityBoostRate = new float[] { 0.2f, 0.2f, 0.3f, 0.6f, 1.0f };

    public const float MergeExpRate = 1.0f;
    public const float UpgradeExpRate = 0.5f;

    public const int GeneralMergeMaxLevelStep = 10;
    public const int SkillMergeMaxLevelStep = 2;

    /// <summary>
    /// NGUITools.ParseColor reads the six-digit hex string from offset 0.
    /// </summary>
    public static Color GetQualityColor(int quality)
    {
        return NGUITools.ParseColor(GetQualityColorString(quality), 0);
    }

    public static String GetQualityColorString(int quality)
    {
        // The cast does not validate the value. An undefined quality matches no case and keeps the
        // default string, which is the same as white.
        GeneralQuality generalQuality = (GeneralQuality)quality;
        string qualityStr = "4b4b4b";
        switch (generalQuality)
        {
            case GeneralQuality.white:
                qualityStr = "4b4b4b";
                break;
            case GeneralQuality.green:
                qualityStr = "119003";
                break;
            case GeneralQuality.blue:
                qualityStr = "008bbe";
                break;
            case GeneralQuality.purple:
                qualityStr = "8512b5";
                break;
            case GeneralQuality.orange:
                qualityStr = "e86924";
                break;
        }
        return qualityStr;
    }
    //this color is use in generallist page border image
    public static String GetQualityColorStringInGenerallist(int quality)
    {
        // Converts the name color below back to a hex string, so the border and the name text show
        // the same color.
        return NGUITools.EncodeColor(GetGeneralNameColor(quality));
    }

    public static Color GetGeneralNameColor(int quality)
    {
        GeneralQuality generalQuality = (GeneralQuality)quality;
        // An out-of-range quality keeps Color.white, the same result as the white case.
        Color color = Color.white;

        switch (generalQuality)
        {
            case GeneralQuality.white:
                color = new Color(1.0f, 1.0f, 1.0f);
                break;
            case GeneralQuality.green:
                color = new Color(0.0f, 232.0f / 255.0f, 43.0f / 255.0f);
                break;
            case GeneralQuality.blue:
                color = new Color(0.0f, 222.0f / 255.0f, 1.0f);
                break;
            case GeneralQuality.purple:
                color = new Color(212.0f / 255.0f, 148.0f / 255.0f, 1.0f);
                break;
            case GeneralQuality.orange:
                color = new Color(1.0f, 139.0f / 255.0f, 76.0f / 255.0f);
                break;
        }

        return color;
    }

    public static Color GetGeneralNameOutlineColor(int quality)
    {
        GeneralQuality generalQuality = (GeneralQuality)quality;
        // An out-of-range quality returns Color.white here, which differs from the color given for
        // the white case.
        Color color = Color.white;

        switch (generalQuality)
        {
            case GeneralQuality.white:
                color = new Color(75.0f / 255.0f, 75.0f / 255.0f, 75.0f / 255.0f);
                break;
            case GeneralQuality.green:
                color = new Color(39.0f / 255.0f, 53.0f / 255.0f, 28.0f / 255.0f);
                break;
            case GeneralQuality.blue:
                color = new Color(26.0f / 255.0f, 63.0f / 255.0f, 87.0f / 255.0f);
                break;
            case GeneralQuality.purple:
                color = new Color(34.0f / 255.0f, 19.0f / 255.0f, 34.0f / 255.0f);
                break;
            case GeneralQuality.orange:
                color = new Color(5.0f / 255.0f, 94.0f / 255.0f, 10.0f / 255.0f);
                break;
        }

        return color;
    }


    public static String GetQualityName(int quality)
    {
        GeneralQuality generalQuality = (GeneralQuality)quality;
        // The key is built from the enum name, so quality 3 gives "general.quality.purple.name".
        // An undefined value gives its number instead, so 7 gives "general.quality.7.name".
        return PrivetorUtilities.DI18n.T("general.quality." + generalQuality.ToString() + ".name");
    }


    public static float GetSkillQualityBoostRate(int quality)
    {
        // The array is public, static and writable, so it is checked for null. Quality 3 returns
        // 0.6, while -1 or 5 falls through to 1.0, the same value as orange.
        if (skillQualityBoostRate != null && quality >= 0 && quality < skillQualityBoostRate.Length)
        {
            return skillQualityBoostRate[quality];
        }

        return 1.0f;
    }

}

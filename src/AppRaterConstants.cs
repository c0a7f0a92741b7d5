/*
 * Event name keys for sign-up, level-up, blue light and alliance joining.
 */
using System;

public class AppRaterConstants
{
    public const String SIGNUP = "sign_up";
    public const string LEVEL_UP = "level_up";
    public const String BLUE_LIGHT = "blue_light";
    public const String JOIN_ALLIANCE = "join_alliance";
}

/*
 * Holds compile-time constants for the build identifier and the game version string.
 */
using System;
public class AltatixBuild
{
	#region Version
	//发布日期
	public const string BUILD = "1809101512"; 
	public const string GAME_VERSION = "8.3.0";
	#endregion
}

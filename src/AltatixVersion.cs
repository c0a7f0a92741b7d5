/*
 * Holds version constants and reports whether the player is a debug build.
 */
using UnityEngine;
public class AltatixVersion 
{
	//机版唯一版本号
	public const string MAIN_VERSION = "v8.3";
	//热更新版本 热更后这个版本也会变
	public const string OTA_VERSION = "v8.3";
	public static bool IsDevelopment = false;

	public static bool IsDevelopVersion
	{ 
		get
		{
			// Each read also refreshes IsDevelopment, which stays false until the property is
			// first read.
			IsDevelopment = Debug.isDebugBuild;
			return Debug.isDebugBuild;
		}
	}

}

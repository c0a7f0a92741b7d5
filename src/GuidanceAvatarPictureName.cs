/*
 * Builds texture paths for guidance avatar pictures by joining one shared root folder with each
 * character's picture name. All are compile-time constants, so changing the root moves every path.
 */
using UnityEngine;

public class GuidanceAvatarPictureName
{
	public const string AVATAR_CHARACTER_PICTURES_ROOT = "UITextures/quest_avatar/";
	
	public const string CASSANDRA_CHARACTER_PICTURE_NAME = AVATAR_CHARACTER_PICTURES_ROOT + "cassandra";
	public const string DAEDALUS_CHARACTER_PICTURE_NAME = AVATAR_CHARACTER_PICTURES_ROOT + "daedalus";
	public const string ALLECTO_CHARACTER_PICTURE_NAME = AVATAR_CHARACTER_PICTURES_ROOT + "allecto";
	public const string LUCK_GAME_CHARACTER_PICTURE_NAME = AVATAR_CHARACTER_PICTURES_ROOT + "luck";
	public const string Dragon_ARENA_CHARACTER_PICTURE_NAME = AVATAR_CHARACTER_PICTURES_ROOT + "cassandra_dragon";
}

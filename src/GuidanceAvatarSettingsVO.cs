/*
 * Holds the fixed settings for a guidance step's character picture. These are an optional position
 * override of any type (null when none is given), a picture resource path that defaults to one
 * avatar, and a constant-position flag. All three are set only by the constructor and are read
 * through getters.
 */
using UnityEngine;

/***
 *This class is for initialising the character image in a guidance step
 ***/
public class GuidanceAvatarSettingsVO 
{
    public GuidanceAvatarSettingsVO (object positionOverride = null, string characterPictureName = "UITextures/quest_avatar/cassandra", bool constPosition = false) 
    {
        this.positionOverride = positionOverride;
        this.characterPictureName = characterPictureName;
        this.constPosition = constPosition;
    }

	private object positionOverride;
    public object PositionOverride { 
        get {
            return positionOverride;
        }   
    } 

    private string characterPictureName;
    public string CharacterPictureName { 
        get {
            return characterPictureName;
        }   
    } 

    private bool constPosition;
    public bool ConstPosition{
        get {
            return constPosition;
        }   
    }
}

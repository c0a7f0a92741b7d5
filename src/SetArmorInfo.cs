/*
 * Holds serialized references to a set-armor panel's icons, property rows, name label and an
 * unseal count; it has no logic of its own.
 */
using UnityEngine;

/// <summary>
/// 套装信息
/// </summary>
public class SetArmorInfo : MonoBehaviour 
{
    public UITexture[] armorIcon;
    public UISprite[] propertyTitles1;
    public UILabel[] properties1;
    public UISprite[] propertyTitles2;
    public UILabel[] properties2;
    public UISprite[] propertyTitles3;
    public UILabel[] properties3;
    public UILabel setArmorName;
    public int UnsealCount;

}

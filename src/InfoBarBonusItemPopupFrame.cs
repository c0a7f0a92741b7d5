using UnityEngine;

/// <summary>
/// The frame over an info-bar offer row in which a bonus item's details pop up.
/// </summary>
public class InfoBarBonusItemPopupFrame : MonoBehaviour
{
}

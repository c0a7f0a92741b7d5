/*
 * Holds references to one gift item's background, star group, and description and count labels.
 */
using UnityEngine;

using PrivetorUtilities;

public class OfferGiftItem : MonoBehaviour
{
    public UISprite bg;
    public GiftStar starGroup;
    public UILabel lblGiftDesc;
    public UILabel lblGiftNum;
}

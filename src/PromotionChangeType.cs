/// <summary>
/// What a pushed offer change (PromotionChangeVO.type) does to the info bar's offer list.
/// </summary>
public enum PromotionChangeType
{
	Add = 1,
	Remove = 2,
}

/// <summary>
/// Holds an integer type together with one PromotionVO offer.
/// </summary>
public class PromotionChangeVO
{
    public int type;
    public PromotionVO offer;

}

/*
 * Response wrapper holding a success flag and the list of PromotionVO offers.
 */
using System.Collections.Generic;

public class OfferListVO
{
    public OfferListVO()
    {

    }

    public Result result;

    public class Result
    {
        public bool success;
        public List<PromotionVO> list;

    }
}

/*
 * Discount band between start and end, built from its privetor counterpart.
 */
using System;

public class TroopRecoveryDiscount
{
  public int start;
  public int end;
  public Decimal discount;

  public TroopRecoveryDiscount()
  {
  }

  public TroopRecoveryDiscount(privetor.TroopRecoveryDiscountVO protoVO)
  {
    this.start = protoVO.start;
    this.end = protoVO.end;
    // The source discount is converted to decimal, and Convert.ToDecimal throws if the value can't
    // be represented.
    this.discount = Convert.ToDecimal(protoVO.discount);
  }
}

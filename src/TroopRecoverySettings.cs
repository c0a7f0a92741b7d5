/*
 * Troop recovery settings: a recovery rate plus discount bands converted from the privetor VO.
 */
using privetor;
using System.Collections.Generic;

public class TroopRecoverySettings
{
  public List<TroopRecoveryDiscount> discounts;
  public double recovery_rate;

  /// <summary>
  /// Leaves discounts null and recovery_rate 0.
  /// </summary>
  public TroopRecoverySettings()
  {
  }

  public TroopRecoverySettings(TroopRecoveryVO protoVO)
  {
    this.discounts = new List<TroopRecoveryDiscount>();
    this.recovery_rate = protoVO.recovery_rate;
    // The bands keep the order of protoVO.discount.
    foreach (TroopRecoveryDiscountVO recoveryDiscountVo in protoVO.discount)
      this.discounts.Add(new TroopRecoveryDiscount(recoveryDiscountVo));
  }
}

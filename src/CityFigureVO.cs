/*
 * Holds per-city figures as plain public fields: nested resource rate maps, slot, queue and
 * population counts, march and troop limits, and decimal speed multipliers.
 */
using System.Collections.Generic;


public class CityFigureVO
{
    public Dictionary<string, Dictionary<string, long>> resource_rates;
    public Dictionary<string, int> slots;
    public Dictionary<string, int> queue_lengths;
    public int maximum_marches;
    public int maximum_troops;
    public decimal march_speed_multiplier;
    public int max_wildernesses;
    public Dictionary<string, int> population;
    public int tax_rate;
    public int happiness;
    public int storage_vault_protected_amount;
    public decimal building_speed_multiplier;

    public CityFigureVO()
	{
	}
}

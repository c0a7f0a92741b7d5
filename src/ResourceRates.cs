/*
 * Holds one string-keyed dictionary of long values for each of six resources: gold, food, wood,
 * stone, ore and water.
 */
using System.Collections.Generic;

public class ResourceRates {

	public Dictionary<string, long> gold;
	public Dictionary<string, long> food;
	public Dictionary<string, long> wood;
	public Dictionary<string, long> stone;
	public Dictionary<string, long> ore;
	public Dictionary<string, long> water;
	
	public ResourceRates ()
	{
	}
}

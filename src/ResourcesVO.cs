using System.Collections.Generic;

/// <summary>
/// A city's or an alliance base's stock: resources by name, population counts (e.g. idle) and
/// the hourly rates of each resource.
/// </summary>
public class ResourcesVO
{
	public Dictionary<string, long> resources;
	public Dictionary<string, int> population;
	public Dictionary<string, Dictionary<string, long>> resource_rates;
}

using System;
using System.Collections.Generic;

/// <summary>
/// What a level, a unit or an item asks for: resources, items, buildings, research and dragon
/// levels (name to amount or level), idle population, alliance power, altar stones, the time it
/// takes and its ruby price. Built from a manifest record (protobuf) or from a dictionary of the
/// server's layout, { "level", "time", "ruby", "requirements": { "resources": {...}, ... } };
/// a scalar may also stand inside "requirements".
/// </summary>
public class RequirementsVO
{
	public int level;
	public int time;
	public int ruby;
	public int population;
	public int alliancepower;
	public Dictionary<string, int> resources = new Dictionary<string, int>();
	public Dictionary<string, int> items = new Dictionary<string, int>();
	public Dictionary<string, int> buildings = new Dictionary<string, int>();
	public Dictionary<string, int> research = new Dictionary<string, int>();
	public Dictionary<string, int> dragon_levels = new Dictionary<string, int>();
	public Dictionary<string, long> reqstone = new Dictionary<string, long>();

	public RequirementsVO()
	{
	}

	public RequirementsVO(privetor.ProtoRequirementsVO protoVO)
	{
		if (protoVO == null) return;
		level = protoVO.level;
		time = protoVO.time;
		// The manifest holds the ruby price as a float; a part of a ruby costs a whole one.
		ruby = (int)Math.Ceiling(protoVO.ruby);
		population = protoVO.population;
		Fill(resources, protoVO.resources);
		Fill(items, protoVO.items);
		Fill(buildings, protoVO.buildings);
		Fill(research, protoVO.research);
		Fill(dragon_levels, protoVO.dragon_levels);
	}

	public RequirementsVO(Dictionary<string, object> dic)
	{
		if (dic == null) return;
		IDictionary<string, object> req = null;
		object value;
		if (dic.TryGetValue("requirements", out value))
			req = value as IDictionary<string, object>;
		level = ReadInt(dic, req, "level");
		time = ReadInt(dic, req, "time");
		ruby = ReadInt(dic, req, "ruby");
		population = ReadInt(dic, req, "population");
		alliancepower = ReadInt(dic, req, "alliancepower");
		if (req == null) return;
		Fill(resources, req, "resources");
		Fill(items, req, "items");
		Fill(buildings, req, "buildings");
		Fill(research, req, "research");
		Fill(dragon_levels, req, "dragon_levels");
	}

	/// <summary>
	/// A copy whose dictionaries are new, so Multiply on it leaves this one as it is.
	/// </summary>
	public RequirementsVO clone()
	{
		RequirementsVO vo = (RequirementsVO)MemberwiseClone();
		vo.resources = new Dictionary<string, int>(resources);
		vo.items = new Dictionary<string, int>(items);
		vo.buildings = new Dictionary<string, int>(buildings);
		vo.research = new Dictionary<string, int>(research);
		vo.dragon_levels = new Dictionary<string, int>(dragon_levels);
		vo.reqstone = new Dictionary<string, long>(reqstone);
		return vo;
	}

	/// <summary>
	/// Turns the cost of one into the cost of count: resources, items, stones, population and
	/// time scale; the buildings, research and dragon levels asked for do not.
	/// </summary>
	public void Multiply(int count)
	{
		foreach (string key in new List<string>(resources.Keys))
			resources[key] *= count;
		foreach (string key in new List<string>(items.Keys))
			items[key] *= count;
		foreach (string key in new List<string>(reqstone.Keys))
			reqstone[key] *= count;
		population *= count;
		time *= count;
	}

	private static int ReadInt(IDictionary<string, object> dic, IDictionary<string, object> req, string key)
	{
		object value;
		if (dic.TryGetValue(key, out value) || (req != null && req.TryGetValue(key, out value)))
			return value == null ? 0 : Convert.ToInt32(value);
		return 0;
	}

	private static void Fill(Dictionary<string, int> target, IDictionary<string, object> req, string key)
	{
		object value;
		if (!req.TryGetValue(key, out value)) return;
		IDictionary<string, object> source = value as IDictionary<string, object>;
		if (source == null) return;
		foreach (KeyValuePair<string, object> pair in source)
			target[pair.Key] = Convert.ToInt32(pair.Value);
	}

	private static void Fill(Dictionary<string, int> target, List<privetor.StringIntPair> pairs)
	{
		if (pairs == null) return;
		foreach (privetor.StringIntPair pair in pairs)
			target[pair.key] = pair.value;
	}
}

/*
 * Holds a spy report's intel as dictionaries keyed by name. The list properties turn these into
 * filtered, untyped lists. Each list property returns null when its dictionary is null. Otherwise
 * it keeps only the entries whose value is above zero, boxed as KeyValuePair objects.
 */
using System.Collections.Generic;

public class SpyReportVO : BaseReportVO
{
	public int spy_last_login = 0;
	public bool resources_estimate;
	public bool defenders_estimate;
	public SpyInfo intel;

  public class SpyInfo
  {
    public Dictionary<string, long> resources;
    public Dictionary<string, int> defenders;
    public Dictionary<string, int> research;
    public Dictionary<string, int> unit_levels;
    public Dictionary<string, int> unit_adv_levels;
    public Dictionary<string, float> basilica_detected;

    /// <summary>
    /// A missing key gives the text "0" instead of throwing, so every resource can be shown.
    /// </summary>
    public string ResourceValue(string resource)
    {
      return resources.ContainsKey(resource) ? resources[resource].ToString() : "0";
    }

    /// <summary>
    /// Example: defenders {a:3, b:0} gives one boxed pair (a, 3), because zero counts are left out.
    /// </summary>
    public List<object> DefenderList
    {
      get
      {
        if (defenders != null)
        {
          List<object> list = new List<object>();
          foreach (KeyValuePair<string, int> var in defenders)
          {
            if (var.Value > 0)
              list.Add(var);
          }
          return list;
        }
        return null;
      }
    }

    public List<object> ResearchList
    {
      get
      {
        if (this.research != null)
        {
          List<object> list = new List<object>();
          foreach (KeyValuePair<string, int> var in this.research)
          {
            if (var.Value > 0)
              list.Add(var);
          }
          return list;
        }
        return null;
      }
    }

    public List<object> UnitLevelsList
    {
      get
      {
        if (this.unit_levels != null)
        {
          List<object> list = new List<object>();
          foreach (KeyValuePair<string, int> var in this.unit_levels)
          {
            if (var.Value > 0)
              list.Add(var);
          }
          return list;
        }
        return null;
      }
    }
  }
}

/*
 * Holds the identity, level, might and alliance of a player on the map, filled from a string-keyed
 * dictionary by Seed. Without data every field keeps its default, such as id -1.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapPlayerVO {
    public int id = -1;
    public string name = string.Empty;
    public string race = string.Empty;
    public string type = string.Empty;
    public int level;
    public long might;
    public int allicanceId = -1;
    public string allianceName = string.Empty;
	
	
	public MapPlayerVO(IDictionary<string,System.Object> data = null)
	{
		
		if (data != null)
		{
			Seed(data);
		}
	}
    
	/// <summary>
	/// Expects id, name, type, level, might and alliance keys; a null alliance keeps allicanceId -1
	/// and an empty name. race is never set here.
	/// </summary>
	public void Seed(IDictionary<string, object> data)
	{
		id = System.Convert.ToInt32(data["id"]);
		name = data["name"].ToString();
        type = data["type"].ToString();
		level = System.Convert.ToInt32(data["level"]);
		might = System.Convert.ToInt64(data["might"]);

        if (data["alliance"] != null)
        {
            allicanceId = System.Convert.ToInt32((data["alliance"] as IDictionary<string,object>)["id"]);
            allianceName = (data["alliance"] as IDictionary<string, object>)["name"].ToString();
        }

	}
}

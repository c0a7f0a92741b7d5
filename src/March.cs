/*
 * Holds one march's data and derives display values from it: a localized label from its type and
 * status, the total unit count, and the general leading it.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using PrivetorUtilities;

public class March
{
	public long id;
	public int player_id;
	public int city_id;
	public int general_id;
	public List<List<int>> general;
	public int x;
	public int y;
	public int start_x;
	public int start_y;
	public int campaign_id;
	public string march_type;
	public string status;
	public string dragon;
	public Dictionary<string, int> units;
	public Dictionary<string, int> unit_levels;
	public Dictionary<string, long> resources;
	public bool attack_buff;
	public int new_march_type;
	public int avaJobId;
	public int avaGeneralTemplateId;
	public long worldbossJobId = 0;
	public int generalTemplateId;

	public bool isReinforce
	{
		get {
			return this.new_march_type == 1;
		}
	}

	public string DisplayType
	{
		get {
			// Encamped marches show the reinforce label whatever their type. Retreating marches of
			// a known type show the return label, and unknown types give an empty string.
			if (status == "encamped") {
				return DI18n.T("common.reinforce");
			}
			switch (march_type) {
			case "AttackMarch":
				return status == "retreating" ? DI18n.T("common.return") : DI18n.T("common.march");
			case "SpyMarch":
				return status == "retreating" ? DI18n.T("common.return") : DI18n.T("common.spy");
			case "TransportMarch":
				return status == "retreating" ? DI18n.T("common.return") : DI18n.T("common.transport");
			case "reinforce":
				return status == "retreating" ? DI18n.T("common.return") : DI18n.T("common.reinforce");
			default:
				return string.Empty;
			}	
		}
	}

	public int UnitSum
	{
		get {
			int num = 0;
			// Adds the counts of every unit type, so counts of 3 and 5 give 8; an empty dictionary
			// gives 0.
			foreach(int unit in units.Values)
			{
				num += unit;
			}
			return num;
		}
	}

	public GeneralVO generalVO
	{
		get {
			var gVo = GeneralProxy.Instance.GetGeneralById(general_id);
			
			// When the player's list has no general with this id, a new GeneralVO is built from
			// the inline general data on each read and configured from its template. With no
			// inline data the result is null.
			if (gVo == null) {
				var inlineGeneralVo = new GeneralVO ();
				if (general == null) {
					return null;
				}
				inlineGeneralVo.LoadFromJson (general);
				GeneralManifestProxy.Instance.ConfigureTemplate(inlineGeneralVo);

				return inlineGeneralVo;
			} else {
				return gVo;
			}
		}
	}
}

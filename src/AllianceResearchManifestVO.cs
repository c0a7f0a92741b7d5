/*
 * Builds the per-level requirement table for one alliance research from the research-list rows
 * held by AllianceBaseProxy. The constructor asks the proxy for the maximum level. For each level
 * from 1 to that maximum it looks up the row keyed by name and level, then packs that row's
 * resource costs, required buildings, researches and items, and its time into nested dictionaries
 * for RequirementsVO. Levels with no row are skipped, so levels can have gaps and hold fewer
 * entries than max_level.
 */
using System.Collections.Generic;
public class AllianceResearchManifestVO
{
	public int max_level;
	public string type;
	public string Category;

	public Dictionary<int, RequirementsVO> levels;

	/// <summary>
	/// researchListItem supplies the name and category. Inside the loop it is replaced by each
	/// level's row, and the next level's lookup uses that row's name.
	/// </summary>
	public AllianceResearchManifestVO(CSV_Research_List researchListItem)
	{
		type = researchListItem.name;
		Category = researchListItem.category;
		levels = new Dictionary<int,RequirementsVO>();
        // The level count comes from the proxy, not from the rows. If it is 0 or less, the loop
        // never runs and levels stays empty.
        max_level = AllianceBaseProxy.Instance.GetAllianceMaxResearchLevel(researchListItem.name);
        for (int j = 1; j <= max_level; j++)
        {
                RequirementsVO levelVO;
                // The lookup key is the pair {name, level as a string}, for example {name, "3"}
                // for level 3.
                if (AllianceBaseProxy.Instance.FormInfo.allianceResearchInfo.Contains(new string[] { researchListItem.name, j.ToString() }))
                {
                    researchListItem = AllianceBaseProxy.Instance.FormInfo.allianceResearchInfo.GetItem<CSV_Research_List>(new string[] { researchListItem.name, j.ToString() });

                        Dictionary<string, object> dic = new Dictionary<string, object>();
                        Dictionary<string, object> dic2 = new Dictionary<string, object>();
                        Dictionary<string, object> dic3 = new Dictionary<string, object>();

                        //调参策划导表程序看对应表格不变，参数改变为天数进行转换
                        dic3.Add("food", researchListItem.food);
                        dic3.Add("gold", researchListItem.gold);
                        dic3.Add("ore", researchListItem.ore);
                        dic3.Add("stone", researchListItem.stone);
                        dic3.Add("wood", researchListItem.wood);
                        dic3.Add("water", researchListItem.water);
                        dic3.Add("nightshade", researchListItem.nightshade);
                        dic3.Add("earth", researchListItem.earth);
                        dic3.Add("fire", researchListItem.fire);

                        // The "resources" entry is always added with all nine keys. The buildings,
                        // research and items entries below are added only when their lists are
                        // non-empty.
                        dic2.Add("resources", dic3);
                        if (researchListItem.req_buildings.data != null && researchListItem.req_buildings.data.Length > 0)
                        {
                            Dictionary<string, object> dic4 = new Dictionary<string, object>();
                            for (int x = 0, count = researchListItem.req_buildings.data.Length; x < count; x++)
                            {
                                // Dictionary.Add throws ArgumentException if two entries share the
                                // same attr.
                                dic4.Add(researchListItem.req_buildings.data[x].attr, researchListItem.req_buildings.data[x].value);
                            }
                            dic2.Add("buildings", dic4);
                        }
                        if (researchListItem.req_researches.data != null && researchListItem.req_researches.data.Length > 0)
                        {
                            Dictionary<string, object> dic4 = new Dictionary<string, object>();
                            for (int x = 0, count = researchListItem.req_researches.data.Length; x < count; x++)
                            {
                                dic4.Add(researchListItem.req_researches.data[x].attr, researchListItem.req_researches.data[x].value);
                            }
                            dic2.Add("research", dic4);
                        }

                        if (researchListItem.req_items.data != null && researchListItem.req_items.data.Length > 0)
                        {
                            Dictionary<string, object> dic4 = new Dictionary<string, object>();
                            for (int x = 0, count = researchListItem.req_items.data.Length; x < count; x++)
                            {
                                dic4.Add(researchListItem.req_items.data[x].attr, researchListItem.req_items.data[x].value);
                            }
                            dic2.Add("items", dic4);
                        }
                        
                        // The row's time is in days and is converted to whole seconds, with the
                        // fraction cut off. For example, 0.5 becomes 43200 and 1.25 becomes
                        // 108000.
                        dic.Add("time", (int)(researchListItem.time * 86400f));
                        dic.Add("requirements", dic2);
                        levelVO = new RequirementsVO(dic);
                        // dic carries no level, so the loop index is written onto the VO here and
                        // then used as the dictionary key.
                        levelVO.level = j;
                        levels[levelVO.level] = levelVO;
                }
            }
	}
}

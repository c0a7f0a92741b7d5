/*
 * Builds a research's per-level requirement table from either a protocol research object or a
 * parsed dictionary, keying each RequirementsVO by its own level. max_level starts at 10, but both
 * constructors overwrite it with the number of level entries received. If two entries share a
 * level, the later one replaces the earlier, and levels.Count ends up lower than max_level.
 */
using System;
using System.Collections.Generic;

public class ResearchManifestVO
{
	public string type;
	public Dictionary<int, RequirementsVO> levels;
    public int max_level = 10;

    public ResearchManifestVO(privetor.ResearchVO protoVO)
	{
		this.type = protoVO.type;
		this.levels = new Dictionary<int, RequirementsVO>();
		RequirementsVO levelVO;
		foreach (privetor.ProtoRequirementsVO protoLevelVO in protoVO.researchlevels)
		{
			levelVO = new RequirementsVO(protoLevelVO);
			this.levels[levelVO.level] = levelVO;
		}
        this.max_level = protoVO.researchlevels.Count;
	}

    public ResearchManifestVO(Dictionary<string, object> dic)
    {
        this.type = dic["type"] as string;
        this.levels = new Dictionary<int, RequirementsVO>();
        RequirementsVO levelVO;
        // dic["levels"] must be an Array whose elements are all dictionaries; otherwise the
        // foreach cast throws.
        foreach (Dictionary<string, object> dicLevel in dic["levels"] as Array)
        {
            levelVO = new RequirementsVO(dicLevel);
            this.levels[levelVO.level] = levelVO;
        }
        this.max_level =  (dic["levels"] as Array).Length;
    }
}

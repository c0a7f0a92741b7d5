/// <summary>
/// Pairs a research manifest with a level. maxLevel is copied from the manifest's level count, and
/// level starts at 0.
/// </summary>
public class ResearchVO
{
	public ResearchManifestVO researchManifestVO;
    public int maxLevel;
    public int level;

	public ResearchVO(ResearchManifestVO vo)
	{
		this.researchManifestVO = vo;
        this.maxLevel = researchManifestVO.levels.Count;
	}
}

/// <summary>
/// Holds a single md5 string.
/// </summary>
public class AssetBundleMd5VO
{
	public string md5;
}

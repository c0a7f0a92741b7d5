/*
 * Abstract scene data carrying the asset name builders load.
 */
namespace SyveNia
{
    public abstract class AbstractSceneVO
    {
        public string MainAsset { get; set; }
    }
}

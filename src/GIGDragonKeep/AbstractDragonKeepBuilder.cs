/*
 * Abstract scene builder base for this namespace, adding nothing beyond AbstractSceneBuilder.
 */
namespace GIGDragonKeep
{
    public abstract class AbstractDragonKeepBuilder : SyveNia.AbstractSceneBuilder
    {
        protected AbstractDragonKeepBuilder()
            : base()
        {
        }
    }
}

/*
 * Maps an int id to a new scene instance: 0 gives MainScene, 1 DragonKeepScene, 2 DragonPvPScene,
 * and 3 LoadingScene, while any other id gives null. LoadingState passes its target state id here.
 */
namespace GIGLoading
{
    public class SceneFactory
    {
        public SceneFactory()
        {
        }

        public static SyveNia.AbstractScene GetScene(int type)
        {
            switch (type)
            {
                case 1:
                    return new GIGDragonKeep.DragonKeepScene();

                case 2:
                    return new JalroVo.DragonPvPScene();

                case 0:
                    return new MainScene();

                case 3:
                    return new LoadingScene();
            }
            return null;
        }
    }
}

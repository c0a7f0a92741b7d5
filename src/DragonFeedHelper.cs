/*
 * Opens a dragon's keep scene: builds a scene descriptor, names its asset with a low-detail suffix
 * when that setting is on, waits for any preload of it, then calls the optional callback and
 * switches the root state machine to loading.
 */
using KBN;
using System;

public class DragonFeedHelper
{
    public DragonFeedHelper() : base()
    {
        return;
    }

    public static void LoadDragonKeep(string dragontype, Action BeginLoadCallback = null)
    {
        GreatDragon dragonByType = CityProxy.instance.City.GetDragonByType(dragontype);
        // Without a dragon of this type in the city, nothing loads and the callback never runs.
        if (dragonByType != null)
        {
            GIGDragonKeep.DragonKeepSceneVO iVo = new GIGDragonKeep.DragonKeepSceneVO();
            iVo.MainAsset = "scn_" + DragonConstants.DragonType2SceneShorthand(dragontype);
            if (PrivetorUtilities.Utils.UseSdSetting)
            {
                iVo.MainAsset = iVo.MainAsset + "_low";

            }

            iVo.Dragon = new GIGDragonKeep.DragonViewVO { dragonType = dragontype };

            // If the asset is still preloading, the scene load is deferred until that load
            // completes.
            if (GameAsset.PreloadManager.Instance.IsInPreload(iVo.MainAsset))
            {
                GameAsset.PreloadManager.Instance.Load(iVo.MainAsset, delegate ()
                {
                    LoadDragonKeep(iVo, BeginLoadCallback);
                });
            }
            else
            {
                LoadDragonKeep(iVo, BeginLoadCallback);
            }

        }
    }

   private static void LoadDragonKeep(GIGDragonKeep.DragonKeepSceneVO vo, Action BeginLoadCallback = null)
    {
        if (BeginLoadCallback != null)
        {
            BeginLoadCallback();
        }

        SyveNia.GIGRoot.Instance.Fsm.ChangeState(SyveNia.GIGRoot.LoadingState, new object[] { 1, vo });

    }



}

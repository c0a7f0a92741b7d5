using System;
using System.Collections.Generic;
using System.IO;
using PureMVC.Patterns;

/// <summary>
/// The game manifest (buildings, troops, research, dragons, quests, switches and constants):
/// loaded once per session from the server as a protobuf ProtoManifest (before the first-time
/// tutorial is done, DServerConnection answers it from the bundled "manifest" resource) and held
/// in the static manifestVO that the whole game reads.
/// </summary>
public class ManifestProxy : Proxy
{
    public new const string NAME = "ManifestProxy";

    public static ManifestVO manifestVO;

    public ManifestProxy() : base(NAME)
    {
    }

    public ManifestVO ManifestVO
    {
        get { return manifestVO; }
    }

    /// <summary>
    /// The name of the festival the city is dressed for (the running festival's title); null
    /// when none runs.
    /// </summary>
    public string Festival
    {
        get
        {
            FestivalProxy festivalProxy = Facade.RetrieveProxy(FestivalProxy.NAME) as FestivalProxy;
            return festivalProxy != null && festivalProxy.Festival != null ? festivalProxy.Festival.title : null;
        }
    }

    /// <summary>
    /// Loads the manifest and calls onComplete (if any) once it is in manifestVO. A manifest
    /// already loaded is kept unless reload.
    /// </summary>
    public static void loadManifest(Action onComplete, bool reload)
    {
        if (manifestVO != null && !reload)
        {
            if (onComplete != null)
            {
                onComplete();
            }
            return;
        }
        string url = "v8.3/manifest/" + ApplicationVO.manifestDbCachebreaker + "_" + ApplicationVO.manifestCachebreaker + "_8.3.0.json";
        DServerConnection.instance.Get<byte[]>(url, delegate(byte[] data)
        {
            ManifestVO vo = new ManifestVO();
            using (MemoryStream stream = new MemoryStream(data))
            {
                manifestVO = vo;
                vo.InitProtoData(ProtoBuf.Serializer.Deserialize<privetor.ProtoManifest>(stream));
            }
            // The city view and the chrome, where they stand, redraw from the new manifest.
            ApplicationFacade.Instance.SendNotification("menifestLoadedComplete");
            if (onComplete != null)
            {
                onComplete();
            }
        }, null, false, true, true);
    }

    /// <summary>
    /// The switch key of the type (manifest "switchs"); false when the manifest has none.
    /// </summary>
    public static bool GetBooleanSwitch(string type, string key)
    {
        ConstantsVO values;
        return manifestVO != null && manifestVO.switches != null && manifestVO.switches.TryGetValue(type, out values) && values.GetBoolean(key);
    }

    /// <summary>
    /// The constant key of the type (manifest "constants"); -1 when the manifest has none.
    /// </summary>
    public static int GetIntConstant(string type, string key)
    {
        ConstantsVO values;
        if (manifestVO != null && manifestVO.constants != null && manifestVO.constants.TryGetValue(type, out values))
        {
            return values.GetInt(key);
        }
        return -1;
    }

    /// <summary>
    /// The troops the manifest recommends for the PvE target (type and level), each with how many
    /// of them the city owns.
    /// </summary>
    public IList<PVERecommendedTroopVO> GetPVERecommendedTroops(ManifestVO.PVEType type, int level)
    {
        CityDetail city = (Facade.RetrieveProxy("cityProxy") as CityProxy).City;
        List<PVERecommendedTroopVO> troops = new List<PVERecommendedTroopVO>();
        foreach (TroopVO troop in manifestVO.GetPVERecommendedTroops(type, level))
        {
            troops.Add(new PVERecommendedTroopVO
            {
                Manifest = manifestVO.GetTroopManifestVO(troop.type),
                NumRecommended = troop.num,
                NumOwned = city.GetTroopNum(troop.type),
            });
        }
        return troops;
    }
}

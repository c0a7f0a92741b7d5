/*
 * Data objects for the dragon keep scene: the scene reads Dragon.dragonType, and DragonAsset reads
 * and writes the inherited mainAsset field.
 */
using UnityEngine;

namespace GIGDragonKeep
{
    public class DragonKeepSceneVO : SyveNia.AbstractSceneVO
    {
        public AssetBundle bundle;
        /// <summary>
        /// Role data
        /// </summary>
        public DragonViewVO Dragon { get; set; }
    }

    public class DragonViewVO : SyveNia.AbstractActorVO
    {
		public string dragonType;
		
        public string DragonAsset
        {
            get
            {
                return mainAsset;
            }
            set
            {
                mainAsset = value;
            }
        }
    }
}

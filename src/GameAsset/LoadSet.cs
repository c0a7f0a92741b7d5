/*
 * Groups the requests for assets that share one download, along with its URLs, md5, length and
 * retry budget. AddSet merges a request in, keeping each name and type pair once unless an extra
 * callback must be kept, and GetSets renders the group as name-type pairs joined by a bar.
 */
using System.Collections.Generic;
using System.Text;

namespace GameAsset
{
    public class LoadSet
    {
        public int loadFlag = 0;
        public long length = 0;
        public string cdn_url = string.Empty;
        public string server_url = string.Empty;

        public string md5 = string.Empty;
        public int retryCount = GameAssetConfig.RETRY_COUNT;

        public List<LoadAsset> sets = new List<LoadAsset>();
        public LoadManager.LoadType loadType = LoadManager.LoadType.Load;

        //将loadAsset添加到set中，如果有重复的，更新set中的数据
        public void AddSet(LoadAsset loadAsset)
        {
            // Name and type must both match; the same name with another type is a separate entry.
            LoadAsset asset = sets.Find(a => {
                return a.assetName == loadAsset.assetName && a.type == loadAsset.type;
            });
            if (asset != null)
            {
                // When both carry callbacks the new request is appended as a second entry so
                // neither is lost; a new request without a callback is dropped.
                if (asset.callback != null)
                {
                    if (loadAsset.callback != null)
                    {
                        sets.Add(loadAsset);
                    }
                }
                else
                {
                    // An entry with no callback takes the new one, which may itself be null, and
                    // keeps the lower loadType, so 2 and 0 give 0.
                    asset.callback = loadAsset.callback;
                    if (asset.loadType > loadAsset.loadType)
                    {
                        asset.loadType = loadAsset.loadType;
                    }
                }
            }
            else
            {
                sets.Add(loadAsset);
            }

        }
        
        public string GetSets()
        {
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < sets.Count; i++)
            {
                if (i != 0)
                {
                    builder.Append("|");
                }
                builder.Append(sets[i].assetName + "-" + sets[i].type);
            }
            return builder.ToString();
        }

    }
}

/*
 * Carries the preload configs for entering a version on top of the base asset bundle data.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

/// <summary>
/// 版本进入预加载资源 VO
/// </summary>
public class VersionPreloadVO : AssetBundleVO {

    public List<GameAsset.PreloadConfig.Config> config;

    public override string ToString()
    {
        StringBuilder b = new StringBuilder( base.ToString() );
        
        // Appends each config after the base text, each followed by a newline.
        foreach (GameAsset.PreloadConfig.Config s in config)
        {
            b.Append(s.ToString() + "\n");
        }
                
        return b.ToString();
    }
}

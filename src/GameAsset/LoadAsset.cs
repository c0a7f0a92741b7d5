/*
 * Describes a single asset load as plain public fields: the asset name, expected Type, download
 * url, md5 and file length, how LoadManager should load it, and a callback that receives the
 * loaded UnityEngine.Object.
 */
using UnityEngine;
using System;

namespace GameAsset
{
    /// <summary>
    /// 下载资源
    /// </summary>
    public class LoadAsset
    {
        /// <summary>
        /// 资源名称
        /// </summary>
        public string assetName = string.Empty;
        /// <summary>
        /// 资源类型
        /// </summary>
        public Type type = typeof( UnityEngine.Object );
        /// <summary>
        /// 下载路径
        /// </summary>
        public string url = string.Empty;
        //md5
        public string md5 = string.Empty;
        /// <summary>
        /// 文件长度
        /// </summary>
        public long length;
        /// <summary>
        /// loadType
        /// </summary>
        public LoadManager.LoadType loadType = LoadManager.LoadType.Load;

        /// <summary>
        /// callback
        /// </summary>
        public Action<UnityEngine.Object> callback;

        /// <summary>
        /// Copies each argument straight into its field without checks, so passing null replaces
        /// the string.Empty, typeof(UnityEngine.Object) and LoadType.Load defaults.
        /// </summary>
        public LoadAsset( string assetName, Type type, string url, string md5, long length, LoadManager.LoadType loadType, Action<UnityEngine.Object> callback )
        {
            this.assetName = assetName;
            this.type = type;
            this.url =url;
            this.md5 = md5;
            this.length = length;
            this.loadType = loadType;
            this.callback = callback;
        }
    }

}

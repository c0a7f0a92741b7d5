/*
 * Keeps downloaded asset bundles on disk under the persistent data folder, each stored as
 * md5-filename, and tracks in cacheMap which filename is cached with which md5. Init reconciles
 * the folder with the current version list, deleting stale copies and rebuilding the map;
 * WriteToCache saves bytes asynchronously and WriteCallback records them once the write ends.
 * IsCached and GetCachePath answer from the map alone, and CleanCache empties both. Each map
 * access is under a lock on cacheMap, since the async write callback can run on another thread.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

namespace GameAsset
{
	public class CacheManager : Singleton<CacheManager>
	{
		/// <summary>
		/// A stored name containing any extra dash splits into more than two parts and is skipped
		/// by Init.
		/// </summary>
		const char SEPARATOR = '-';
		//key is filename
		Dictionary<string, string> cacheMap = new Dictionary<string, string> ();
		
		/// <summary>
		/// Rebuilt on every read from Application.persistentDataPath; every cache path below
		/// appends to it.
		/// </summary>
		string cacheDir {
            get{
				return Application.persistentDataPath + "/WWWCache/";}
		}
		
		/// <summary>
		/// A null version list returns at once, leaving the map and the folder as they were.
		/// </summary>
		public void Init (VersionPreloadVO versionPreloadVO)
		{
			if (versionPreloadVO == null) {
				return;
			}
			lock (cacheMap) {
				cacheMap.Clear ();
			}

            //remove local bundles whose md5 differs from the one in current asset list
            //如果本地的bundle的md5与当前assetlist里的不一致，则本地删除
			if (Directory.Exists (cacheDir)) {
                //遍历cache目录里的所有文件
				DirectoryInfo dir = new DirectoryInfo (cacheDir);
				FileInfo[] files = dir.GetFiles ();
				foreach (FileInfo file in files) {
					// For abc-ui.assetbundle, names[0] is the md5 abc and names[1] is
					// ui.assetbundle, whose bundle name is ui.
					string[] names = file.Name.Split (SEPARATOR);
					if (names.Length != 2) {
						continue;
					}
					string filename = names [1];
					string md5 = names [0];

					string name = filename.Replace (GameAssetConfig.ASSET_BUNDLE_EXTENSION, string.Empty);
					AssetBundleVO.Bundle bundle = versionPreloadVO.bundles.Find (bun => {
						return bun.name == name;
					});
					// Files for bundles absent from the list stay; only a listed bundle with a
					// different md5 is deleted.
					if (bundle != null && bundle.md5 != md5) {
						file.Delete ();
					}
				}

                //再遍历一次
				files = dir.GetFiles ();
				foreach (FileInfo file in files) {
					string[] names = file.Name.Split (SEPARATOR);
					if (names.Length != 2) {
						continue;
					}
					string filename = names [1];
					string md5 = names [0];

					string name = filename.Replace (GameAssetConfig.ASSET_BUNDLE_EXTENSION, string.Empty);
					AssetBundleVO.Bundle bundle = versionPreloadVO.bundles.Find (bun => {
						return bun.name == name;
					});
                    
					if (bundle == null) {
						continue;
					}

					lock (cacheMap) {
						if (cacheMap.ContainsKey (filename)) {
							if (cacheMap [filename] != bundle.md5) {
								cacheMap.Remove (filename);
							}
						} else {
							if (md5 == bundle.md5) {
								cacheMap.Add (filename, md5);
							}
						}
					}
				}
			} else {
                //如果cache目录不存在，重新建一个
				Directory.CreateDirectory (cacheDir);
			}
		}
		
		public void WriteToCache (string url, string md5, byte[] bytes)
		{
			// Only the text after the last slash is kept, so a/b/ui.assetbundle gives
			// ui.assetbundle.
			string filename = url.Substring (url.LastIndexOf ('/') + 1);
			string cacheFilename = md5 + SEPARATOR + filename;
			string cachePath = cacheDir + cacheFilename;
			AsyncCallback callback = new AsyncCallback (WriteCallback);
			// The buffer size equals the content length, with a floor of one byte.
			FileStream fs = new FileStream (cachePath, FileMode.Create, FileAccess.Write, FileShare.None, Math.Max (1, bytes.Length), true);
			States states = new States ();
			states.fs = fs;
			states.content = bytes;
			states.md5 = md5;
			states.path = cachePath;
			states.filename = filename;
			// The map is left alone here; until WriteCallback runs, IsCached still reports the
			// earlier state.
			fs.BeginWrite (bytes, 0, bytes.Length, callback, states);
		}
		
		public void WriteCallback (IAsyncResult asyncResult)
		{
			States states = (States)asyncResult.AsyncState;
			FileStream fs = states.fs;
			try {
				// On a failed write the finally block closes the stream and the return skips the
				// map update, so the file is not reported as cached.
				fs.EndWrite (asyncResult);
			} catch (Exception e) {
				Debuger.LogWarning ("CacheManager: save file error " + e.ToString ());
				return;
			} finally {
				fs.Close ();
			}
			fs = null;
			lock (cacheMap) {
				if (cacheMap.ContainsKey (states.filename)) {
					cacheMap [states.filename] = states.md5;
				} else {
					cacheMap.Add (states.filename, states.md5);
				}
			}
		}
		
		/// <summary>
		/// Blocking form of the write followed by the map update, taking its States as an object.
		/// </summary>
		void Write (object sts)
		{
			States states = (States)sts;
			try {
				using (FileStream fs = new FileStream(states.path, FileMode.Create, FileAccess.Write)) {
					fs.Write (states.content, 0, states.content.Length);
					fs.Close ();
				}
			} catch (Exception e) {
				Debuger.LogWarning ("CacheManager: save file error " + e.ToString ());
			}
			lock (cacheMap) {
				if (cacheMap.ContainsKey (states.filename)) {
					cacheMap [states.filename] = states.md5;
				} else {
					cacheMap.Add (states.filename, states.md5);
				}
			}
		}
		
		public bool IsCached (string url, string md5)
		{
			// With no slash LastIndexOf gives -1, so the whole url becomes the key.
			string filename = url.Substring (url.LastIndexOf ('/') + 1);
			bool exist = false;
			lock (cacheMap) {
				if (cacheMap.ContainsKey (filename)) {
					exist = cacheMap [filename] == md5;
				}
			}
			return exist;
		}
		
		public string GetCachePath (string url, string md5)
		{
			string filename = url.Substring (url.LastIndexOf ('/') + 1);
			string cacheFilename = md5 + SEPARATOR + filename;
			string cachePath = string.Empty;
			if (IsCached (url, md5)) {
				cachePath = "file://" + cacheDir + cacheFilename;
			}
			return cachePath;
		}
		
		
		/// <summary>
		/// Deletes the directory and every file, clears cacheMap and recreates the empty directory.
		/// Any exception yields false.
		/// </summary>
		public bool CleanCache ()
		{
			try {
				// The map is cleared before the files go, so lookups already report nothing cached
				// while deletion runs.
				lock (cacheMap) {
					cacheMap.Clear ();
				}
				DirectoryInfo dir = new DirectoryInfo (cacheDir);
				if (dir.Exists) {
					dir.Delete (true);
				}
				Directory.CreateDirectory (cacheDir);
				return true;
			} catch {
				return false;
			}
		}

		/// <summary>
		/// Carries the stream and write details from WriteToCache to WriteCallback as the async
		/// state.
		/// </summary>
		class States
		{
			public FileStream fs;
			public byte[] content;
			public string md5;
			public string path;
			public string filename;
		}
		
	}
}

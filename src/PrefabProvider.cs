using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out copies of prefabs by their resource path (the sprites of a building's animation
/// states, see AnimatedSpritesManage). Each prefab is loaded once and kept.
/// </summary>
public class PrefabProvider : Singleton<PrefabProvider>
{
	private readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

	private PrefabProvider()
	{
	}

	public GameObject GetCopyOfPrefab(string name)
	{
		GameObject prefab;
		if (!prefabs.TryGetValue(name, out prefab) || prefab == null)
		{
			prefab = Resources.Load(name) as GameObject;
			prefabs[name] = prefab;
		}
		return Object.Instantiate(prefab) as GameObject;
	}
}

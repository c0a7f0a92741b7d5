using UnityEngine;

/// <summary>
/// The root of the main scene's resource (Prefabs/MainScene/MainResource, which MainEnter loads
/// once and keeps across scene loads, with the MainContainer on it). RefreshGameCommand destroys
/// it through Instance before the game starts again.
/// </summary>
public class MainResource : MonoBehaviour
{
	public static MainResource Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}
}

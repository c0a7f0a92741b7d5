using UnityEngine;

/// <summary>
/// A level badge on a city building (the wall shows three): a label with the level.
/// </summary>
public class LevelIco : MonoBehaviour
{
	public UILabel level;
}

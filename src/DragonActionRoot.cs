using UnityEngine;

/// <summary>
/// Dragon action root.
/// </summary> 
public class DragonActionRoot : MonoBehaviour 
{
	/// <summary>
	/// Set in the scene; Show only forwards the dragon type.
	/// </summary>
	public DragonAction action;
	
	public void Show(string dragonType)
	{
		action.Show(dragonType);
	}
}

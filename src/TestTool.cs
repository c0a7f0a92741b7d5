using UnityEngine;

/// <summary>
/// Develop builds: a button in the screen's corner that turns the game's log on and off.
/// </summary>
public class TestTool : MonoBehaviour
{
	void OnGUI()
	{
		if (GUILayout.Button(Debuger.EnableLog ? "Log off" : "Log on"))
		{
			Debuger.EnableLog = !Debuger.EnableLog;
		}
	}
}

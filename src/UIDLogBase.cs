using UnityEngine;

/// <summary>
/// The on-screen viewer of the player's ids for testers (UIDLogIn draws it in debug builds): a
/// button folds it open or shut, and open it shows the account, player, realm and session ids.
/// </summary>
public class UIDLogBase
{
	private bool expanded;

	public UIDLogBase(bool expanded)
	{
		this.expanded = expanded;
	}

	public void OnGUI()
	{
		if (GUILayout.Button(expanded ? "UID -" : "UID +"))
		{
			expanded = !expanded;
		}
		if (expanded)
		{
			GUILayout.Label("naid: " + ApplicationVO.naid);
			GUILayout.Label("player: " + ApplicationVO.playerId);
			GUILayout.Label("realm: " + ApplicationVO.realmId);
			GUILayout.Label("session: " + ApplicationVO.sessionId);
		}
	}
}

using UnityEngine;

/// <summary>
/// Relays the sound events of a dragon's animations to the assigned action.
/// </summary>
public class DragonSoundCallback : MonoBehaviour
{
	public System.Action<string> PlaySoundHandler;

	public void PlaySound_AnimCallback(string sound)
	{
		if (PlaySoundHandler != null)
		{
			PlaySoundHandler(sound);
		}
	}
}

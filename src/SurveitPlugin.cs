/*
 * An empty MonoBehaviour whose only member is a constructor that does nothing.
 */
using UnityEngine;

public class SurveitPlugin : MonoBehaviour {
	public SurveitPlugin()
	{
	}

}

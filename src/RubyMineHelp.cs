/*
 * Hides its own GameObject when the OK button handler runs.
 */
using UnityEngine;

public class RubyMineHelp : MonoBehaviour
{
	public void OnOKButtonPressed()
	{
		base.gameObject.SetActive(false);
	}
}

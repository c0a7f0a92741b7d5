/*
 * Holds the label that FataErrorMediator writes its message into. Start does nothing.
 */
using UnityEngine;

public class FataErrorPanel : MonoBehaviour
{
    public UILabel text;

	void Start () {
	
	}
}

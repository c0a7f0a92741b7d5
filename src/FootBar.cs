/*
 * Exposes one delete image button field for other code to use.
 */
using UnityEngine;

public class FootBar : MonoBehaviour
{
	public UIImageButton btDelete; 
}

/*
 * Holds tunable walk and rotation speeds, defaulting to 2 and 90.
 */
using UnityEngine;

public class DragonInKeepSpeed : MonoBehaviour {

    public float walkSpeed = 2f;

    public float rotSpeed = 90f;

}

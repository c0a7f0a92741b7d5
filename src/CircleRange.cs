/*
 * Holds a single public radius setting, defaulting to 15.
 */
using UnityEngine;

public class CircleRange : MonoBehaviour {

	public float radius = 15;
}

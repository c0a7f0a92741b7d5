/*
 * Empty component whose GameObject the arena fight list page shows and hides.
 */
using UnityEngine;

public class ArenaDetailHelp : MonoBehaviour {}

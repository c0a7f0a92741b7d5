/*
 * Declares an empty component type with no fields or methods of its own.
 */
using UnityEngine;

public class DragDropContainer : MonoBehaviour{
}

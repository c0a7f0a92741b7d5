// Stand-in for the 2D Toolkit (tk2d) sprite base class: the members the game sets on a sprite
// component, its own scale (applied to the sprite's mesh, separate from the Transform's scale) and
// its sorting order. No mesh is built here: the values are kept on the component.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
    private Vector3 spriteScale = Vector3.one;
    private int sortingOrder;

    public Vector3 scale
    {
        get { return spriteScale; }
        set { spriteScale = value; }
    }

    public int SortingOrder
    {
        get { return sortingOrder; }
        set { sortingOrder = value; }
    }
}

/*
 * Sets a list item's text and fits its box collider to the measured label. For a label 40 units
 * tall, the collider becomes 40 high and centered at y -20, so it spans from the item's origin
 * downward.
 */
using UnityEngine;
using PrivetorUtilities;

public class InfoBarEventContent : DListItem {

	public static string TypeName = "InfoBarEventContent";

    public override string Type
    {
        get
        {
            return TypeName;
        }
    }

    public void SetContent(string content)
    {
        description.text = content;
        Vector2 size = Utils.Size(description);
        if(collider != null) {
            BoxCollider box = collider as BoxCollider;
            box.center = new Vector3(box.center.x, -size.y / 2, 0);
            box.size = new Vector3(box.size.x, size.y, 1);
        }
    } 

}

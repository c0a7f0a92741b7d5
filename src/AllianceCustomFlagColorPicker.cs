/*
 * Positions a colour picker beside a chosen anchor and reports a clicked swatch's colour through
 * colourPickedHandler, paired with the flagType of the decorator that owns that anchor.
 */
using UnityEngine;

public class AllianceCustomFlagColorPicker : MonoBehaviour
{
    public Transform anchor;
    public delegate void ColourPickedHandler(string type, Color color);
    public ColourPickedHandler colourPickedHandler;

    public void SetAnchor(Transform anchor)
    {
      // Choosing the same anchor again toggles the picker's visibility instead of moving it.
      if(this.anchor == anchor)
      {
        gameObject.SetActive(!gameObject.activeSelf);
        return;
      }      
      this.anchor = anchor;
      gameObject.SetActive(true);
      Vector3 pos = anchor.transform.position;
      // The picker keeps its own z, so only x and y follow the anchor.
      pos.z = gameObject.transform.position.z;
      gameObject.transform.position = pos;
    }

    private void OnClicked(object source)
    {
        GameObject go = source as GameObject;
        Transform srcTransform = go.transform;
        Transform theChosenCircle = srcTransform.Find("surface");
        Color theChosenCircleColor = theChosenCircle.GetComponent<UISprite>().color;
        // SetAnchor must have run first, and the anchor's parent must carry an
        // AllianceCustomFlagDecorator.
        AllianceCustomFlagDecorator decorator = anchor.parent.GetComponent<AllianceCustomFlagDecorator>();
        colourPickedHandler(decorator.flagType, theChosenCircleColor);
    }
}

/*
 * Shows a text label on a background that widens to fit the text.
 */
using UnityEngine;

public class BuildingTag : MonoBehaviour
{
    public UILabel lInfo;
    public UISlicedSprite bg;

    public BuildingTag()
    {
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public string Text
    {
        set
        {
            var scale = bg.transform.localScale;
            lInfo.text = value;
            // The width is the label's scaled text width plus 20, but never under 123, e.g. text
            // 80 wide at scale 1 gives 100, which is raised to 123.
            scale.x = lInfo.relativeSize.x * lInfo.transform.localScale.x + 20;
            if (scale.x < 123)
            {
                scale.x = 123;
            }
            bg.transform.localScale = scale;
        }
    }
}

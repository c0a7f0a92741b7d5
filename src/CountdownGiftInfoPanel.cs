/*
 * Shows one reward item's name, icon and owned count in a popup body, and flips its pointer arrow
 * between the top and the bottom.
 */
using UnityEngine;

public class CountdownGiftInfoPanel : MonoBehaviour
{
    public class ItemVO {
        public string icon;
        public string name;
        public long count;
    }

    public UILabel ItemNameLbl;
    public LoadTexture ItemThumb;
    public UILabel ownedLbl;
    public GameObject Arrow;
    public GameObject MainContainer;


    ItemVO data;

    /// <summary>
    /// Assigning Data refreshes the labels and thumbnail at once; the count appears after the
    /// localized owned label and a colon.
    /// </summary>
    public ItemVO Data {
        get { return data; }
        set { data = value; 
            Init(); }
    }

    void Init()
    {
        ItemNameLbl.text = data.name;
        ownedLbl.text = PrivetorUtilities.DI18n.T("common.items-owned") + ":" + data.count;
        ItemThumb.spriteName = data.icon;
    }

    bool isArrowOnBottom;

    /// <summary>
    /// Setting this measures MainContainer's height relative to the panel. With the arrow on the
    /// bottom, the container is raised by that height and the arrow is turned 180 degrees;
    /// otherwise both go back to zero.
    /// </summary>
    public bool IsArrowOnBottom {
        get { return isArrowOnBottom;}
        set
        {
            isArrowOnBottom = value;
          
            var height = NGUIMath.CalculateRelativeWidgetBounds(transform, MainContainer.transform).size.y;
            
            Vector3 mainPos;
            float arrowRotation;
            
            if (IsArrowOnBottom)
            {
                mainPos = new Vector3(0, height);
                arrowRotation = 180;
            }
            else
            {
                mainPos = Vector3.zero;
                arrowRotation = 0;
            }
            
            Arrow.transform.localEulerAngles = new Vector3(0, 0, arrowRotation);
            MainContainer.transform.localPosition = mainPos;
        }
    }
}

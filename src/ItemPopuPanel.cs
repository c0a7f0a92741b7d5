/*
 * Popup panel showing one item's name, thumbnail and owned count, with an optional claim button
 * and a pointer arrow. Setting Data refills the widgets immediately. SetButton then shows or hides
 * the button and resizes the background, and IsArrowOnBottom moves the content block and rotates
 * the arrow. A button press reaches the ClaimButtonClicked callback through NGUI's
 * UIButtonMessage.
 */
using UnityEngine;
using PrivetorUtilities;
using System;

public class ItemPopuPanel : MonoBehaviour
{
    public UILabel ItemNameLbl;
    public LoadTexture ItemThumb;
    public UILabel ownedLbl;
    public UIImageButton ClaimButton;
	public GameObject Arrow;
    public GameObject MainContainer;
    public Transform bg;

    private ItemVO data;

    public class ItemVO {
        public string icon;
        public string name;
        public long count;
        public string id;
    }

    public ItemVO Data {
        get { return data; }
        set {
            data = value;
            Init();
        }
    }

    private void Init() {

        ItemNameLbl.text = data.name;
        // The owned text is the localized label, a colon, then the count, for example the label
        // followed by ":3".
        ownedLbl.text = DI18n.T("common.items-owned")+":"+data.count;
        ItemThumb.spriteName = data.icon;

        // The button message is matched to OnClaimButtonClicked by name, so that string must stay
        // in step with the method's name.
        ClaimButton.GetComponent<UIButtonMessage>().functionName = "OnClaimButtonClicked";
        ClaimButton.gameObject.SetActive(true);
        ClaimButton.label.text = DI18n.T("skilldetails.unlock");
    }

    #region setup-buttons
    public void SetButton(bool isButton)
    {
        if(isButton)
        {
            ClaimButton.gameObject.SetActive(true);
            // The background's y scale is 220 while the button shows and 152 while it is hidden,
            // so the panel height follows the button.
            bg.localScale = new Vector3(bg.localScale.x, 220, bg.localScale.z);
        }
        else
        {
            ClaimButton.gameObject.SetActive(false);
            bg.localScale = new Vector3(bg.localScale.x, 152, bg.localScale.z);
        }
    }
    #endregion

    public Action ClaimButtonClicked;

    private void OnClaimButtonClicked()
    {
        if(ClaimButtonClicked != null)
        {
            ClaimButtonClicked();
        }
    }


    private bool isArrowOnBottom;

	public bool IsArrowOnBottom 
	{
		get
		{
			return isArrowOnBottom;
		}
		set
		{
			isArrowOnBottom = value;

            // With the arrow on the bottom, the content is raised by its own measured height and
            // the arrow turns 180 degrees; a 120-high container moves to y 120. Otherwise the
            // content sits at the origin with the arrow unrotated.
            float containerHeight = NGUIMath.CalculateRelativeWidgetBounds(transform, this.MainContainer.transform, false).size.y;

			Vector3 mainContainerPosition;
			float arrowAngleZ;

			if(IsArrowOnBottom)
			{
                mainContainerPosition = new Vector3 (0, containerHeight);
				arrowAngleZ = 180;
			}
			else
			{
				mainContainerPosition = Vector3.zero;
				arrowAngleZ = 0;
			}

			Arrow.transform.localEulerAngles = new Vector3 (0, 0, arrowAngleZ);

            this.MainContainer.transform.localPosition = mainContainerPosition;
		}
	}
}

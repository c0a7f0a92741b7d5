/*
 * Shows a banner for an urgent chat rotator item and sizes it to a width. The object is active
 * only while popups are allowed and an urgent item is set.
 */
using UnityEngine;

public class ChromeRotator : MonoBehaviour
{
	public UITexture icon;
	public UILabel title;
	public UISprite bg;
	
	bool hasUrgent = false;
	bool canPopup = true;
	public void CanPopupRotator(bool popup)
	{
		canPopup = popup;
		gameObject.SetActive(canPopup && hasUrgent);
	}
	
	public void SetChatRotator(bool newurgent, ChatRotatorVO chatrotatorvo)
	{
		// This is cleared first, so a call with no urgent item, or with a null one, hides the
		// banner.
		hasUrgent = false;
			
		if (newurgent)
		{
			var chatrotator = chatrotatorvo.UrgentChatRotator();
			if (chatrotator != null)
			{
				title.text = chatrotator.title;
				
				AssetManager.Instance.LoadTexture("cr_" + chatrotator.img_file, delegate(Texture2D tex) {
						if(tex)
							icon.mainTexture = tex;
					}, icon, "UITextures/chat_rotator/cr_" + chatrotator.img_file);
					
				hasUrgent = true;
			}
		}
		
		gameObject.SetActive(canPopup && hasUrgent);
	}
	
	public void Layout(float width, float height)
	{
		Vector3 scale = bg.gameObject.transform.localScale;
		scale.x = width + 2;
		bg.gameObject.transform.localScale = scale;
		
			
		float issue = 50;
		
		// The title wrap width leaves 50 units plus the title's own x offset, e.g. width 400 with
		// the title at x 20 gives 330.
		title.lineWidth = (int)(width - issue - title.gameObject.transform.localPosition.x);
		BoxCollider collider = gameObject.GetComponent<BoxCollider>();
		collider.size = new Vector3(width, scale.y, 0);
		collider.center = new Vector3(width / 2, -scale.y / 2, -1);
	}
	
	
	void Start()
	{
	}

	void Update()
	{
	}
}

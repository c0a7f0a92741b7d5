/*
 * Checkbox used as a navigation list entry. It colors its label by check state and stretches its
 * sprites, collider and label to a given width. Awake starts it unchecked and moves the first
 * child label to z -1.
 */
using UnityEngine;

public class NavigationListButton : UICheckbox {
	public UISprite line;
	public UISprite line1;
	public UISprite inactiveBackground;
	
	protected float width = 0;
	
	public Color DefaultColor;
	public Color CheckedColor;
		
	public void Awake() {
		// Going through this class's property also applies DefaultColor to the label at startup.
		this.isChecked = false;
		FixLabelZ();
	}
	
	public virtual void ShowLine(bool isShow) {
		line.gameObject.SetActive(isShow);
	}
	
	private void FixLabelZ() {
		Transform labelTransform = this.GetComponentInChildren<UILabel>().transform;
		Vector3 pos = labelTransform.localPosition;
		pos.z = -1;
		labelTransform.localPosition = pos;
	}
		
	#region Properties
	public virtual float Width {
		get {
			return width;
		}
			
		set {
			width = value;
			
			Transform trans;
			Vector3 scale;
			
			// The collider center and label x sit at half the width, so the button extends right
			// from its pivot: a width of 200 gives center x 100.
			float halfWidth = width / 2.0f;
			
			// Sprite
			trans = checkSprite.transform;
			scale = trans.localScale;
			scale.x = width;
			trans.localScale = scale;
			
			if (inactiveBackground != null) {
				trans = inactiveBackground.transform;
				scale = trans.localScale;
				scale.x = width;
				trans.localScale = scale;
			}
			
			BoxCollider boxCollider = this.collider as BoxCollider;
			
			// BoxCollider size
			scale = boxCollider.size;
			scale.x = width;
			boxCollider.size = scale;
						
			// BoxCollider center
			scale = boxCollider.center;
			scale.x = halfWidth;
			boxCollider.center = scale;
			
			// Label pos
			trans = this.GetComponentsInChildren<UILabel>( true )[0].transform;
			scale = trans.localPosition;
			scale.x = halfWidth;
			trans.localPosition = scale;
		}
	}
		
	/// <summary>
	/// This hides the base property rather than overriding it, so only assignments through a
	/// NavigationListButton reference recolor the label.
	/// </summary>
	public bool isChecked {
		get {
			return base.isChecked;
		}
		
		set {
			base.isChecked = value;
			this.GetComponentsInChildren<UILabel>( true )[0].color = value ? 
				this.CheckedColor : this.DefaultColor;
		}
	}
	#endregion
}

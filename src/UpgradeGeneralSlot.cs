/*
 * Shows one general in a clickable slot. SetData fills the icon, name, level and merge-star labels
 * and switches to the filled group. ClearData and LockData both return to the default icon with a
 * dimmed border. Clicks are forwarded to ClickGeneralHandler, which the owning page assigns.
 */
using UnityEngine;

public class UpgradeGeneralSlot : MonoBehaviour {

	/// <summary>
	/// Sprite shown while a slot is empty or locked.
	/// </summary>
	public const string DEFAUlT_ICO = "icon_lock";
	public LoadTexture ico;
	public UISprite border;
	public UISprite Selected;
	public UILabel lblTitle;
	public UILabel lblLevel;
    public UILabel lblName;
    public UILabel lblStar;
    public UISprite imgStar;
	public GeneralVO vo;
	public GameObject selectGroup;
	public GameObject unSelectGroup;
	public GameObject imgGroup;
	private int index;
	public bool canClick;
	
	/// <summary>
	/// Every slot starts with the empty look. If the object has a UIPanel, it is marked to nest
	/// inside a scroll view.
	/// </summary>
	void Awake() {
        UIPanel panel = this.GetComponent<UIPanel>();
        if (panel != null) {
            panel.NestScrollView = true;
        }
		selectGroup.gameObject.SetActive(false);
		Selected.gameObject.SetActive(false);
        unSelectGroup.gameObject.SetActive(true);
		lblTitle.gameObject.SetActive(false);
	}

	public System.Action<UpgradeGeneralSlot> ClickGeneralHandler;

	public int Index {
		get {
			return index;
		}
		set {
			index = value;
		}
	}

	public float ScaleY
	{
		get
		{
			return this.ico.transform.localScale.y;
		}
	}

	/// <summary>
	/// The main slot uses the general's image and a quality-coloured name, while other slots use
	/// the small icon and hide the name. Stars appear only when merged_times is above zero: 0 hides
	/// them, 2 shows "2".
	/// </summary>
	public void SetData(GeneralVO vo, bool isMainGeneral = false) {
        this.vo = vo;
		if(isMainGeneral) {
            ico.spriteName = this.vo.image;
            lblName.gameObject.SetActive(true);
            lblTitle.gameObject.SetActive(false);
            lblName.color = GeneralConsts.GetGeneralNameColor(vo.quality);
            lblName.effectColor = GeneralConsts.GetGeneralNameOutlineColor(vo.quality);
        }else {
			ico.spriteName = this.vo.icon;
            lblName.gameObject.SetActive(false);
        }
		lblName.text = vo.name.ToString();
        lblLevel.text = vo.level.ToString();
        lblStar.text = vo.merged_times.ToString();
		selectGroup.gameObject.SetActive(true);
        unSelectGroup.gameObject.SetActive(false);
        lblStar.gameObject.SetActive(this.vo.merged_times > 0);
        imgStar.gameObject.SetActive(this.vo.merged_times > 0);
		ShowImgLayer(true);
		canClick = true;
	}

	public void ShowImgLayer(bool show) {
        imgGroup.SetActive(show);
	}
	
	public GeneralVO GeneralVO {
		get {
			return vo;
        }
    }

	public void ClearData() {
		vo = null;
		ico.spriteName = DEFAUlT_ICO;
		selectGroup.gameObject.SetActive(false);
        unSelectGroup.gameObject.SetActive(true);
        border.alpha = 0.27f;
		canClick = true;
	}
	
	/// <summary>
	/// Unlike ClearData, keeps the filled group visible but hides the image layer, removes the
	/// selected mark and sets canClick to false.
	/// </summary>
	public void LockData() {
        vo = null;
        ico.spriteName = DEFAUlT_ICO;
		selectGroup.gameObject.SetActive(true);
        unSelectGroup.gameObject.SetActive(false);
		border.alpha = 0.27f;
		ShowImgLayer(false);
		canClick = false;
		SetSelected(false);
	}
	
	public void SetSelected(bool isSelected) {
		Selected.gameObject.SetActive(isSelected);
	}

	/// <summary>
	/// Passes this slot along, so a single handler can serve every slot; StartUpgrade assigns one
	/// for each slot.
	/// </summary>
	private void ClickGeneral() {
		ClickGeneralHandler(this);
	}
}

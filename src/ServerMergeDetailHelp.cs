/*
 * Scrollable help page for a realm merge. Awake lifts the root by half the footer offset and fills
 * the title, intro and three sections (reward, status, multiplayer) from RealmMerger keys. SetData
 * replaces the reward detail with lines taken from a ServerMergeDialogMediator. recalcLayout then
 * stacks the sections below the intro and sizes the draggable panel's bounds to the total height.
 */
using UnityEngine;
using PrivetorUtilities;

public class ServerMergeDetailHelp : MonoBehaviour {
	public UIDraggablePanel draggablePanel;
	public Transform root;
	public UILabel title;
	public UILabel intro;
	public UIImageButton btnOK;
    public GameObject Reward;
	private ContentGroup RewardGroup;
    public GameObject Status;
	private ContentGroup StatusGroup;
	public GameObject Multiplayer;
	private ContentGroup MultiplayerGroup;
	/// <summary>
	/// Gap in local units used between sections and inside each one by the layout code.
	/// </summary>
	private float offset = 15;
	
	private class ContentGroup{
		public Transform xform;
		public UILabel title;
		public UILabel detail;
		public UISprite bg;
		
		/// <summary>
		/// Expects children named Title, Detail and BG on the given object.
		/// </summary>
		public ContentGroup(GameObject o){
			xform = o.transform;
			Transform t = xform.FindChild("Title");
			title = t.gameObject.GetComponent<UILabel>();
			t = xform.FindChild("Detail");
			detail = t.gameObject.GetComponent<UILabel>();
			t = xform.FindChild("BG");
			bg = t.gameObject.GetComponent<UISprite>();
		}
		
		public void SetText(string titleKey, string detailKey){
			title.text = PrivetorUtilities.DI18n.T("RealmMerger." + titleKey);
			detail.text = PrivetorUtilities.DI18n.T("RealmMerger." + detailKey);
		}
	}
	
	public void Awake(){
		if( !Application.isPlaying )
			return;
		
		Vector3 vOffset = root.localPosition;
		vOffset.y += ScreenAdapter.GetFooterOffset(1f) / 2 ;
		root.localPosition = vOffset;
		
		title.text = PrivetorUtilities.DI18n.T("RealmMerger.info1");
		intro.text = PrivetorUtilities.DI18n.T("RealmMerger.info2");
		
		RewardGroup = new ContentGroup(Reward);
		RewardGroup.SetText("info3","info4");
		StatusGroup = new ContentGroup(Status);
		StatusGroup.SetText("info5","info6");
		MultiplayerGroup = new ContentGroup(Multiplayer);
		MultiplayerGroup.SetText("info7","info8");
		btnOK.label.text = DI18n.T("common.ok");
	}

	public void Update () {
		if( !Application.isPlaying )
			return;
	}
	
	public void SetData(object data){
		ServerMergeDialogMediator mediator = data as ServerMergeDialogMediator;
		// Pairs rewardItems[i] with manifestItems[i], so manifestItems needs at least as many
		// entries as rewardItems; lines are joined by newlines with no trailing one.
		int itemsCount = mediator.rewardItems.Count;
		RewardGroup.detail.text = string.Empty;
		for(int i=0; i < itemsCount; i++){
			RewardGroup.detail.text += mediator.manifestItems[i].title + "  x" + mediator.rewardItems[i].count.ToString();
			if(i < itemsCount -1)
				RewardGroup.detail.text += "\n";
		}
		
		recalcLayout();
	}
	
	
	void recalcLayout(){
		Bounds b = draggablePanel.bounds;
		Vector3 center = b.center;
		Vector3 size = b.size;
		size.x = 640;
		size.y = 0;
		center.x = 320;
		center.y = 0;
		
		// Starts at the intro's bottom: its local y is negated into a downward distance, then its
		// height is added.
		float offsetY = - intro.transform.localPosition.y + PrivetorUtilities.Utils.Size(intro).y;
		
		offsetY += offset;
		setUIOffsetY(Reward.transform, offsetY);
		
		offsetY += adjustContentLayout(RewardGroup);
		offsetY += offset;
		setUIOffsetY(Status.transform, offsetY);
		
		offsetY += adjustContentLayout(StatusGroup);
		offsetY += offset;
		setUIOffsetY(Multiplayer.transform, offsetY);
		
		// Each section is placed at the running offset, then its height plus a gap advances the
		// offset.
		offsetY += adjustContentLayout(MultiplayerGroup);
		
		size.y = offsetY;
		// Layout grows downward from 0, so the bounds centre sits at minus half the height, e.g. a
		// height of 900 gives centre y -450; the width is fixed at 640 with its centre at 320.
		center.y = - size.y / 2;
		b.center = center;
		b.size = size;
		draggablePanel.bounds = b;
		draggablePanel.UpdateScrollbars(true);
	}
	
	/// <summary>
	/// Within a section the title sits at 0, the background at titleH+offset with height
	/// detailH+2*offset, and the detail at titleH+2*offset. With titleH 30, detailH 100 and offset
	/// 15 the section takes 30+100+45=175.
	/// </summary>
	float adjustContentLayout(ContentGroup content){
		float titleH = 0;
		float detailH = 0;
		
		setUIOffsetY(content.title.transform, 0);
		titleH = PrivetorUtilities.Utils.Size(content.title).y;
		
		setUIOffsetY(content.detail.transform, titleH + 2 * offset);
		detailH = PrivetorUtilities.Utils.Size(content.detail).y;
		
		setUIOffsetY(content.bg.transform, titleH + offset);
		setUIScaleY (content.bg.transform, detailH + 2 * offset);
		
		return titleH + detailH + 3 * offset;
	}
	
	void setUIOffsetY(Transform t, float offset){
		Vector3 v = t.localPosition;
		// Positions are negated so that positive offsets go downward.
		v.y = -offset;
		t.localPosition = v;
	}
	
	void setUIScaleY(Transform t, float s){
		Vector3 v = t.localScale;
		v.y = s;
		t.localScale = v;
	}
	
	void OnHelpOKClicked(){
		this.gameObject.SetActive(false);
	}
}

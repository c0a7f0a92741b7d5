/*
 * Shows an alliance's gift level and progress. UpdateContent stores the gift VO and fills the
 * title, level, description and progress. A no-gift hint appears when the gift list is null or
 * empty. Back calls the assigned backHandler.
 */
using UnityEngine;
using PrivetorUtilities;


public class AllianceGift : MonoBehaviour {

	public delegate void BackHandler();

	public UILabel lblTitle;
	public UILabel lblLevel;
	public UILabel lblGiftPoint;
	public UILabel lblGiftPointDesc;
	public UISlider giftProgressBar;



	public TableView tableView;
	public AllianceGiftItem itemTemplate;

	public UILabel lblNoGiftDesc;

	public BackHandler backHandler;

	private AllianceGiftVO _allianceGift;

	public TableViewItemMore ItemMoreTemplate;

	public AllianceGiftTipItem TipItemTemplate;

	void Awake() {
		lblNoGiftDesc.text = DI18n.T ("dialogs.alliance-gift.helpdesc");
	}


	void Start () {
	
	}

	public void UpdateContent(AllianceGiftVO allianceGift) {
		_allianceGift = allianceGift;

		lblTitle.text = _allianceGift.title;
		lblLevel.text = _allianceGift.level;
		lblGiftPointDesc.text = _allianceGift.pointDesc;

		// At level 20 or higher with enough points, the panel shows the max-level text and a full
		// bar. Otherwise it shows "current/total"; for example, 300/1200 gives a bar of 0.25.
		if (_allianceGift.currentLevel >= 20 && _allianceGift.currentLevelGiftPoint >= _allianceGift.totalLevelTotalGiftPoint) {
			lblGiftPoint.text = DI18n.T ("dialogs.alliance-gift.reachmaxlevel");
			giftProgressBar.sliderValue = 1;
		} else {
			lblGiftPoint.text = _allianceGift.currentLevelGiftPoint + "/" + _allianceGift.totalLevelTotalGiftPoint;
			giftProgressBar.sliderValue = _allianceGift.currentLevelGiftPoint * 1.0f / _allianceGift.totalLevelTotalGiftPoint * 1.0f;
		}

		lblNoGiftDesc.gameObject.SetActive (_allianceGift.gifts == null || _allianceGift.gifts.Count == 0);
	}

	private void Back() {
		backHandler ();
	}
}

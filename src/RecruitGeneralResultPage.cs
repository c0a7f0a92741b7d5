/*
 * Shows the outcome of a general recruit gacha. Data must be set to an OpenRequest before Open is
 * called. Open hides every result view and effect, then plays either the single or the ten-general
 * effect based on how many generals came back. When the effect finishes, its callback reveals the
 * matching result view, brings back the back and gacha buttons, and removes the mask. Close clears
 * the request, and clicking a general opens its detail dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RecruitGeneralResultPage : MonoBehaviour, IUIPage
{
	public delegate void BackHandler();
	public class OpenRequest {
		public List<GeneralVO> generals;
		public GachaVO gacha;
	}

	public RecruitGeneralResultPage.BackHandler backHandler;
	public GameObject BackButton;
	public GachaButton GachaButton;
	public Action<GachaVO, List<GeneralVO>> GachaClickHandler;
	OpenRequest _data;

	void Back() {
		backHandler();
	}

	public void UpdateContent() {}
	public event System.EventHandler OpeningComplete;
	public event System.EventHandler ClosingComplete;
	public event System.EventHandler GoBack;
	public event System.EventHandler GatchaOneEffectComplete;
	public object Data {
		get {
			return _data;
		}
		set {
			// Any value that is not an OpenRequest becomes null, so a later Open only hides the
			// views.
			_data = value as OpenRequest;
		}
	}

	/// <summary>
	/// This private flag is only ever false here, so Open always passes the request on to
	/// GachaButton.
	/// </summary>
	bool isDemo = false;

	public GameObject Mask;
	public RecruitGeneralResultTen resultTen;
	public GachaEffect gachaEffectTen;
	public RecruitGeneralResultOne resultOne;
	public GachaEffect gachaEffectOne;

	public void Open() {

		// Every view starts hidden so a reopened page never shows the previous result.
		Mask.SetActive (false);
		resultOne.gameObject.SetActive(false);
		gachaEffectOne.gameObject.SetActive(false);
		resultTen.gameObject.SetActive(false);
		gachaEffectTen.gameObject.SetActive(false);

		if (resultTen != null) {
			resultTen.ClearSmallIcon();
		}

		if (_data != null) {
			if (!isDemo)
				GachaButton.SetData (_data.gacha, _data.generals);
			GachaButton.gameObject.SetActive (false);
			// The mask stays up and the buttons stay hidden while an effect plays, and the effect
			// callbacks undo this.
			Mask.SetActive (true);
			BackButton.SetActive (false);
			// Exactly one general takes the single path, and any other count, including zero,
			// takes the ten path. For example, 10 generals play gachaEffectTen.
			if (_data.generals.Count == 1) {
				gachaEffectOne.gameObject.SetActive (true);
				gachaEffectOne.Play(()=>{
					resultOne.gameObject.SetActive(true);
					resultOne.SetData(_data.generals [0], OnGeneralClicked);

					BackButton.SetActive(true);
					GachaButton.gameObject.SetActive(true);
					Mask.SetActive (false);
					// Only the single path raises GatchaOneEffectComplete.
					if(GatchaOneEffectComplete != null)
						GatchaOneEffectComplete(this, EventArgs.Empty);
				});
			} else {
				gachaEffectTen.gameObject.SetActive (true);
				gachaEffectTen.Play(()=>{
					resultTen.gameObject.SetActive (true);

					// The callback is assigned before SetData, so it is already in place if
					// SetData starts the reveal animation.
					resultTen.animStopCallback = () => {
						BackButton.SetActive (true);
						GachaButton.gameObject.SetActive (true);
						Mask.SetActive (false);
					};

					resultTen.SetData (_data.generals, _data.gacha.event_type, OnGeneralClicked);
				});
			}
		}
	}

	public void Close() {
		_data = null;
	}

	void OnMaskClicked() {
	}

	void OnGeneralClicked(GeneralVO ageneral) {
		DialogsProxy dialogProxy = ApplicationFacade.Instance.RetrieveProxy ("dialogs") as DialogsProxy;
		dialogProxy.OpenDialog ("GNEERAL_DETAIL", new GeneralDetail.OpenRequest (){general=ageneral}, false);
	}

	void OnGachaButtonClicked() {
		// The owner's handler receives the same gacha and generals so it can pull again; _data
		// must still be set.
		GachaClickHandler (
			_data.gacha, _data.generals
		);
	}
}

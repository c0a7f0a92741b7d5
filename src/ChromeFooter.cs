/*
 * Fits a footer bar to a width: Layout stretches the background, clips the scroll list from its x
 * offset to that width at the background's height, then spreads the buttons so the one crossing
 * the right edge is centred on it.
 */
using UnityEngine;
using System;

public class ChromeFooter : MonoBehaviour {
    public UIButton btnCity; //Left box button.
    public UIButton btnMap; //Mid box button.
    public UIButton btnIsland; //Right box button.
    public UIButton btnAvA;
    public UIButton btnAllianceBase;
    public UIButton btnWorldBoss;

    public UILabel lBtnQuest;
    public UILabel lblMailCnt;
    public UISprite mailNumIco;
    public UILabel lblQuestCnt;
    public UISprite questNumIco;

    public UILabel lblMailCnt_AvA;
    public UISprite mailNumIco_AvA;

    public UILabel lblItemsCountdown;
    public UISprite itemsCountdownIco;
    public UISprite itemsCountdownClock;
    public UISprite itemsCountdownFocus;   
    public UISprite itemsCountdownSaleTag; 
    public UISprite questEffectIcon;

    public UISprite footbg;
    public ScrollView buttonList;
    public UISprite switchBg;

    public void Layout(float width, float height) {
        footbg.gameObject.transform.localScale = new Vector3(width + 2, footbg.gameObject.transform.localScale.y, footbg.gameObject.transform.localScale.z);
        footbg.gameObject.transform.localPosition = new Vector3(-1.0f, footbg.gameObject.transform.localPosition.y, footbg.gameObject.transform.localPosition.z);
        // For example, a width of 480 and an offset of 80 give a 400-wide window centred at x 200.
        float clipWid = width - buttonList.gameObject.transform.localPosition.x;
        buttonList.dragPanel.panel.clipRange = new Vector4(clipWid / 2, -(Height() / 2), clipWid, Height());
        // Zeroing the drag panel drops any scroll offset, so the clip window matches the
        // unscrolled button positions.
        buttonList.dragPanel.transform.localPosition = new Vector3(0,0,0);
        AdjustButtonPositions(width);
    }

    private void AdjustButtonPositions(float width) {
        UIButtonMessage[] buttons = buttonList.GetComponentsInChildren<UIButtonMessage>();
        Transform[] buttonTransforms = Array.ConvertAll<UIButtonMessage, Transform>(buttons, (x) => x.transform);
        // Sorted left to right, so index ii counts the buttons to a button's left.
        Array.Sort<Transform>(buttonTransforms, (x,y) => (int)(x.localPosition.x - y.localPosition.x));

        float adjust = 0.0f;
        for(int ii = 0; ii < buttonTransforms.Length; ++ii) {
            Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(this.transform, buttonTransforms[ii], false);
            if(bounds.min.x < width) {
                if(bounds.max.x > width) {
                    // With width 300 and the crossing button at index 3 centred at 320, adjust is
                    // -20/3, which moves that button by -20; if no button crosses the edge, adjust
                    // stays 0 and nothing moves.
                    adjust = (width - bounds.center.x) / ii;
                }
            }
        }

        for (int ii = 0; ii < buttonTransforms.Length; ++ii) {
            Transform t = buttonTransforms[ii];
            Vector3 pt = t.localPosition;
            pt.x += adjust * ii;
            t.localPosition = pt;
        }
    }

    public float Height() {
        // The background's y scale doubles as the clip height in Layout.
        return this.footbg.gameObject.transform.localScale.y;
    }

    // Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

/*
 * A list row for one troop. UpdateContent reads a TroopUpgradeVO from rowData and fills in the
 * name, the level tinted by level, the tier, stars, icon and lock state. It also places the
 * battle-type badge after the tier text and looks up TroopUpgradeProxy to show a half-price
 * countdown when the offer covers this troop. Update then refreshes that countdown roughly once a
 * second while the offer lasts. OnTroop raises TroopDetailHandler with the row's vo.
 */
using System;
using PrivetorUtilities;
using UnityEngine;

public class TroopUpgradeItem : ListItem
{
    public const int LABEL_WIDTH = 402;

    public static string TypeName = "TroopUpgradeItem";
    public override string Type {get {return TypeName;}}

    public UISprite arrow;
    public UIButton btnBG;
    public LoadTexture troopIco;
    public LoadTexture lockIco;
    public UILabel lblTitle;
    public UILabel lblLevel;
    public UILabel lblTier;
    public UILabel lblLuckTime;
    public UILabel lblLuckTimeValue;
    public GameObject lblGroup;
    public GameObject luckObjs;
    public TroopLevelStar troopLevelStar;


    public TroopUpgradeVO vo;

    #region referances

    public TroopType troopType;

    #endregion

    #region Events

    public event EventHandler<ItemEventArgs> TroopDetailHandler;

    public event EventHandler timeOverHandler;

    #endregion

    void Awake() {
        if (arrow != null) {
            arrow.gameObject.SetActive(false);
        }
        // When the TROOP_TIER feature is off, the tier label is hidden and luckObjs moves to y 28
        // instead of 0.
        luckObjs.transform.localPosition = new Vector3(0, ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.TROOP_TIER) ? 0 : 28, 0);

        lblTier.gameObject.SetActive(ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.TROOP_TIER));
    }

    public override void UpdateContent()
    {
        vo = rowData as TroopUpgradeVO;
        lblTitle.text = vo.troopName;
        // Level 0 shows no level text; higher levels are wrapped in the colour tag that
        // TroopConstants gives for that level.
        lblLevel.text = vo.level == 0 ? string.Empty : "[" + TroopConstants.ColorByLv(vo.level) + "]" + DI18n.T("common.level-abbreviation") + vo.level.ToString();
        lblTier.text = TroopTierVO.KeyName + vo.troopManifest.tier;

        troopLevelStar.SetStarCount(TroopConstants.LevelToStar(vo.level));
        PrivetorUtilities.Utils.ConnectLabel(lblTitle, lblLevel, 10);
        troopIco.spriteName = vo.ico;
        lblLuckTime.gameObject.SetActive(false);
        lblLuckTimeValue.gameObject.SetActive(false);
        SetLabel(vo.IsLock);

        Vector3 pos = troopType.transform.localPosition;
        // Places the badge 7.3 units past the tier label's rendered width (relativeSize times
        // scale). For example, x 100, relative width 0.5 and scale 40 give 100 + 20 + 7.3 = 127.3.
        pos.x = lblTier.transform.localPosition.x + 7.3f + lblTier.relativeSize.x * lblTier.transform.localScale.x;
        troopType.transform.localPosition = pos;
        troopType.SetType(vo.troopManifest.battle_type, false);

        // Storing the proxy is what lets Update run; until the first UpdateContent, Update returns
        // at once.
        troopUpgradeProxy = ApplicationFacade.Instance.RetrieveProxy("TroopUpgradeProxy") as TroopUpgradeProxy;
        var bShowHalfOff = troopUpgradeProxy.IsHalfOfferOn;
        bShowHalfOff &= troopUpgradeProxy.IsTroopInUpgradeSale(vo.troopType);
        halfUpgradeRemainTime.gameObject.SetActive(bShowHalfOff);
        deltaTime = 0;
        if (bShowHalfOff) {
            UpdateHalfOfferCountTime(troopUpgradeProxy.CurrentHalfOfferEndTime);
        }
    }

    private void UpdateHalfOfferCountTime(int endTime) {
        halfUpgradeRemainTime.text = DI18n.T("specialpffers.limittime.title") + ": " + StringFormatter.FormatTime5D(endTime - ApplicationVO.CurrentServerTime);
    }

    private TroopUpgradeProxy troopUpgradeProxy;
    public UILabel halfUpgradeRemainTime;
    private float deltaTime = 0;
    /// <summary>
    /// Rechecks the offer and the troop's eligibility every frame, so the countdown hides as soon
    /// as either stops applying.
    /// </summary>
    private void Update(){
        if (troopUpgradeProxy == null) return;

        var bShowHalfOff = troopUpgradeProxy.IsHalfOfferOn;
        bShowHalfOff &= troopUpgradeProxy.IsTroopInUpgradeSale(vo.troopType);
        if (!bShowHalfOff) {
            if (halfUpgradeRemainTime.gameObject.activeSelf) {
                halfUpgradeRemainTime.gameObject.SetActive(false);
            }
            return;
        }

        var now = ApplicationVO.CurrentServerTime;
        if (troopUpgradeProxy.CurrentHalfOfferEndTime > now) {
            // Subtracting 1 instead of resetting keeps the leftover time; for example, 1.02
            // becomes 0.02, so redraws stay close to one per second.
            deltaTime += Time.deltaTime;
            if (deltaTime >= 1) {
                deltaTime--;
                if (troopUpgradeProxy.CurrentHalfOfferEndTime > now) {
                    if (!halfUpgradeRemainTime.gameObject.activeSelf) {
                        halfUpgradeRemainTime.gameObject.SetActive(true);
                    }
                    UpdateHalfOfferCountTime(troopUpgradeProxy.CurrentHalfOfferEndTime);
                }
                else {
                    halfUpgradeRemainTime.gameObject.SetActive(false);
                }
            }
        }
        else {
            if (halfUpgradeRemainTime.gameObject.activeSelf) {
                halfUpgradeRemainTime.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The label group sits at y -50 when the troop is locked or its lucky time has expired, and at
    /// -30 otherwise; the level text shows only for unlocked troops above level 0.
    /// </summary>
    private void SetLabel(bool isLock){

        Vector3 pos = lblGroup.transform.localPosition;
        if(isLock || vo.IsLuckyTimeExpired)
        {
            pos.y = -50;
        }else
        {
            pos.y = -30;
        }
        lblGroup.transform.localPosition = pos;

        lblLevel.gameObject.SetActive(!isLock && vo.level > 0);
        lockIco.gameObject.SetActive(isLock);
    }
    /// <summary>
    /// Raises the detail event with this row's vo and the value 1.
    /// </summary>
    private void OnTroop(){
        TroopDetailHandler(this,new ItemEventArgs(vo, 1));
    }


}

/*
 * Drives a player profile panel: BindData fills name, city, ids, level, power or experience and
 * glory from a string-keyed dictionary, and moves the lower group down by the height of each
 * optional section. The remaining handlers open rename, reward and leaderboard dialogs or native
 * social screens. Social sign-in state is cached in isAuthenticated and applied through
 * SetGoogleServicesAuthenticated from three paths: once in Awake, from the GameSocial
 * OnAuthenticated event, and from Update whenever the polled state differs from the cached one.
 * The event subscription made in Awake is removed in OnDestroy, and Game Center rows are refreshed
 * separately by UpdateGameCenterStatus.
 */
using System.Collections.Generic;
using UnityEngine;
using PrivetorUtilities;

public class PlayerInfoDetail : MonoBehaviour
{
    /// <summary>
    /// Starting y of DownGroup before the optional experience and glory sections push it further
    /// down by their offsets.
    /// </summary>
    private const float fRefPosY = -281;
    private const float fExpOffset = -55;
    private const float fGloryOffset = -100;
    // 下面部分
    public UILabel lblPlayerName;
    public UILabel lblPlayerIdRealm;
    public UILabel lblLevel;
    public UILabel lblPower;
    public UILabel lblExp;
    public UISlider slPower;
    public GameObject ExpGO;
    public UISlider slExp;
    // 游戏中心按钮和文字
    public GameObject GloryGO;
    public GameObject DownGroup;
    public GameObject challengeRoot;
    public GameObject challengeBG;
    public UILabel lblNotLogGC;
    public UILabel lblChallenge;
    public UILabel lblLeaderboard;
    public UILabel lblAchievements;
    // google service 的按钮和文字
    public GameObject gsSignInRoot;
    public UILabel gsSignInLabel;
    public GameObject gsAuthenticatedRoot;
    public GameObject levelUpRewards;
    public UILabel gsPlayerName;
    public UILabel gsAchievements;
    public UILabel gsLeaderboard;
    public UILabel levelup_rewards_title;
    public UILabel levelup_rewards_description;
    public UILabel rewardButtonLabel;
    public UIImageButton btnChallenge;
    public UISprite bgChallenge;
    public UISlicedSprite gameCenterBG;
    public UIImageButton renameCity;
    public UIImageButton renamePlayer;
    public GameObject chestIconAnimation;
    public GameObject moveObject;
    public GameObject pvpGroup;
    public UILabel lblPvp;
    public HelpButton pvoInfoBtn;
    public GameObject power;
    public UILabel powerLabel;
    public UILabel powerCount;
    public UILabel gloryLabel;
    public UILabel gloryCount;
    /// <summary>
    /// Whether the Game Center challenge feature is available; set in UpdateGameCenterStatus.
    /// </summary>
    private bool support;
    /// <summary>
    /// Stays false until the end of Awake, so the SetGoogleServicesAuthenticated call made inside
    /// Awake skips the scroll bounds update.
    /// </summary>
    private bool awaked = false;
    /// <summary>
    /// Last authentication state applied to the panel; Update compares it with the live state each
    /// frame.
    /// </summary>
    private bool isAuthenticated = false;
    //点击rename按钮打开的窗口需要
    private string city_id;

    void Awake()
    {
        // Sets NestScrollView on the chest animation's UIPanel only when that component exists.
        UIPanel panel = chestIconAnimation.GetComponent<UIPanel>();
        if (panel != null)
        {
            panel.NestScrollView = true;
        }
        lblChallenge.text = DI18n.T("gamecenter.challenge.challenge-friends");
        lblLeaderboard.text = DI18n.T("common.leaderboards");
        lblAchievements.text = DI18n.T("common.achievements");
        lblNotLogGC.text = DI18n.T("gamecenter.notlogin");
        levelup_rewards_title.text = DI18n.T("common.levelup-rewards.title");
        levelup_rewards_description.text = DI18n.T("common.levelup-rewards.description");
        rewardButtonLabel.text = DI18n.T("common.get-reward");
        lblPvp.text = DI18n.T("common.pvp");
        powerLabel.text = DI18n.T("common.power") + ": ";
        gloryLabel.text = DI18n.T("common.glory") + ": ";
        // Both Game Center groups start hidden until UpdateGameCenterStatus picks which one to
        // show.
        challengeBG.SetActive(false);
        challengeRoot.SetActive(false);
        SetGoogleServicesAuthenticated(GameSocial.Instance.IsAuthenticated());
        GameSocial.Instance.OnAuthenticated += OnGoogleServicesAuthenticated;
        gsSignInLabel.text = DI18n.T("common.signin-google");
        gsAchievements.text = DI18n.T("common.achievements");
        gsLeaderboard.text = DI18n.T("common.leaderboards");
        awaked = true;
    }

    public void UpdateGameCenterStatus()
    {
        // The challenge, leaderboard and achievement rows appear only when a player is signed in
        // and its id equals the one stored by GameSettings; otherwise the not-logged-in label and
        // challengeBG show instead.
        if (GameCenter.IsPlayerAuthenticated() && GameCenter.GameCenterId() == GameSettings.GetGCID())
        {
            challengeBG.SetActive(false);
            challengeRoot.SetActive(true);
            lblNotLogGC.gameObject.SetActive(false);
            support = GameCenter.SupportChallenge();
            btnChallenge.gameObject.SetActive(support);
            bgChallenge.gameObject.SetActive(support);
            Vector3 scale = gameCenterBG.transform.localScale;
            // The background is scaled to 270 in y when the challenge button is shown and 190 when
            // it is hidden.
            if (support)
            {
                scale.y = 270;
            }
            else
            {
                scale.y = 190;
            }
            gameCenterBG.transform.localScale = scale;
        }
        else
        {
            challengeBG.gameObject.SetActive(true);
            challengeRoot.SetActive(false);
            lblNotLogGC.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Moves the two rename buttons to the given y values, leaving their x and z unchanged.
    /// </summary>
    private void AdjustButton(int pos0, int pos1)
    {
        Vector3 pos = renameCity.transform.localPosition;
        pos.y = pos0;
        renameCity.transform.localPosition = pos;
        pos = renamePlayer.transform.localPosition;
        pos.y = pos1;
        renamePlayer.transform.localPosition = pos;
    }

    void OnDestroy()
    {
        GameSocial.Instance.OnAuthenticated -= OnGoogleServicesAuthenticated;
    }

    void Update()
    {
        // Polling each frame reapplies the live state whenever it differs from the cached flag.
        if (isAuthenticated != GameSocial.Instance.IsAuthenticated())
        {
            SetGoogleServicesAuthenticated(GameSocial.Instance.IsAuthenticated());
        }
    }

    public void BindData(Dictionary<string, object> dict)
    {
        // Every key read here must exist, since the dictionary indexer throws KeyNotFoundException
        // for a missing key.
        city_id = dict["city_id"] as string;

        lblPlayerName.text = string.Format(
            "{0}, {1}\n{2} [{3}, {4}]",
            dict["player_name"] as string, dict["player_title"] as string,
            dict["city_name"] as string, dict["city_x"], dict["city_y"]
            );
        lblLevel.text = string.Format("{0} {1}", DI18n.T("common.level"), dict["player_level"] as string);
        lblPlayerName.transform.localScale = new Vector3(35, 35, 35);
        lblPlayerIdRealm.text = string.Format("{0} {1}\n{2} {3}", DI18n.T("user.id.name"), dict["user_id"], DI18n.T("user.id.realm"), dict["realm_id"]);
        
        lblPlayerIdRealm.transform.localScale = new Vector3(35, 35, 35);

        // offsetY accumulates the section offsets: with both flags on it is -281 - 55 - 100 =
        // -436, with only experience -336, with only glory -381, and -281 with neither.
        float offsetY = fRefPosY;

        // The unboxing casts require these values to be boxed longs; a boxed int in the dictionary
        // makes the cast throw InvalidCastException.
        long nCurMight = (long)dict["might"];
        long nNextMight = (long)dict["need_might"];

        if (ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.SEPARATE_POWER_FROM_PLAYER_LEVEL))
        {
            ExpGO.SetActive(true);
            slPower.gameObject.SetActive(true);
            lblPower.gameObject.SetActive(false);

            offsetY += fExpOffset;

            long nCurExp = (long)dict["exp"];

            // With this flag the slider tracks experience against need_might, for example exp 500
            // and need_might 1000 give 0.5, and the power total moves to powerCount without a
            // goal.
            slPower.sliderValue = (float)nCurExp / (float)nNextMight;

            lblExp.text = DI18n.T("common.exp") + ": " + Utils.FormattedNumber(nCurExp) + "/" + Utils.FormattedNumber(nNextMight);

            powerCount.text = Utils.FormattedNumber(nCurMight);
        }
        else
        {
            ExpGO.SetActive(false);
            slPower.gameObject.SetActive(true);
            lblPower.gameObject.SetActive(true);
            // Without the flag the slider shows might over need_might, so might 750 with
            // need_might 1000 gives 0.75.
            slPower.sliderValue = (float)nCurMight / (float)nNextMight;
            lblPower.text = DI18n.T("common.power") + ": "+ Utils.FormattedNumber(nCurMight) + "/" + Utils.FormattedNumber(nNextMight);
        }

        if (ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.GLORY_POINT))
        {
            GloryGO.SetActive(true);

            offsetY += fGloryOffset;

            long nGloryPoint = (long)dict["glory"];
            
            gloryCount.text = Utils.FormattedNumber(nGloryPoint);
        }
        else
        {
            GloryGO.SetActive(false);
        }

        Vector3 vecTmp = DownGroup.transform.localPosition;
        vecTmp.y = offsetY;
        DownGroup.transform.localPosition = vecTmp;

        // Only server_type 1 shows the PvP group and its info button.
        if (ManifestProxy.manifestVO.server_type == 1)
        {
            pvpGroup.gameObject.SetActive(true);
            pvoInfoBtn.gameObject.SetActive(true);
        }
        else
        {
            pvpGroup.gameObject.SetActive(false);
            pvoInfoBtn.gameObject.SetActive(false);
        }
    }

    public void OnRenamePlayer()
    {
        DialogsProxy dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;

        Dictionary<string, object> param = new Dictionary<string, object>();
        param["target"] = "player";

        dialogsProxy.OpenDialog("generalRenameDialog", param, false);
    }

    public void OnRenameCity()
    {
        DialogsProxy dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;

        Dictionary<string, object> param = new Dictionary<string, object>();
        param["target"] = "city";
        param.Add("city_id", city_id);

        dialogsProxy.OpenDialog("generalRenameDialog", param, false);
    }

    public void OnChallenge()
    {
        NativeCaller.ShowChallengeUI();
    }

    public void OnLeaderBoard()
    {
        NativeCaller.ShowLeaderboardUI();
    }

    /// <summary>
    /// 点击 “查看 game center 成就”的时候调用
    /// </summary>
    public void OnAchievement()
    {
        NativeCaller.ShowAchievementsUI();
    }

    #region GoogleServices
    public void OnGoogleServicesSignIn()
    {
        // The flag is set right after requesting sign-in, before the result arrives; if sign-in
        // has not completed, Update resets it from the live state on the next frame.
        GameSocial.Instance.LocalUserAuth(null);
        isAuthenticated = true;
    }

    public void OnGoogleServicesAchievement()
    {
        GameSocial.Instance.ShowAchievementUI();
    }

    public void OnGoogleServicesLeaderboard()
    {
        GameSocial.Instance.ShowLeaderboardUI();
    }

    public void OnGoogleServicesAuthenticated(bool success)
    {
        SetGoogleServicesAuthenticated(success);
    }

    /// <summary>
    /// Swaps the signed-in and signed-out groups, caches the state, refreshes the display name and,
    /// after Awake has finished, recalculates the bounds of a ScrollView on this object when one
    /// exists.
    /// </summary>
    private void SetGoogleServicesAuthenticated(bool authenticated)
    {
        gsSignInRoot.SetActive(!authenticated);
        gsAuthenticatedRoot.SetActive(authenticated);
        isAuthenticated = authenticated;
        gsPlayerName.text = GameSocial.Instance.GetPlayerDisplayName();
        ScrollView scroller = this.GetComponent<ScrollView>();
        if (awaked && scroller != null)
        {
            scroller.UpdateBounds();
        }
    }

    #endregion

    public void OpenRewardsList()
    {
        DialogsProxy dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
        dialogsProxy.OpenDialog("chestRewardsDialog", null, false);
    }

    /// <summary>
    /// has_completed toggles the chest animation; all hides the level-up rewards and lifts
    /// moveObject to y 307, otherwise the rewards show and moveObject sits at y 31, with x and z
    /// kept.
    /// </summary>
    public void SetChestIconAnimation(bool has_completed , bool all )
    {
        chestIconAnimation.SetActive(has_completed);
        if (all)
        {
            levelUpRewards.gameObject.SetActive(false);
            moveObject.transform.localPosition = new Vector3(moveObject.transform.localPosition.x,307, moveObject.transform.localPosition.z);
        }
        else
        {
            levelUpRewards.gameObject.SetActive(true);
            moveObject.transform.localPosition = new Vector3(moveObject.transform.localPosition.x, 31, moveObject.transform.localPosition.z);
        }
    }

    public void OpenGloryEntryClicked()
    {
        DialogsProxy dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
        dialogsProxy.OpenDialog("glory_leaderboard_dialog", null, false);
    }
}

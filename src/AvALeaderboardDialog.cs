/*
 * Drives the alliance-versus-alliance leaderboard dialog. It builds three tier tabs, switches the
 * shown tier page, and once per server second rewrites the sign-up/go button and the countdown
 * labels from the flow-control state held by the AvAProxy. Awake sets up the tab strip only while
 * the application is playing, and Start fills the static labels and finds the button that Update
 * enables and disables, so Update relies on Start having run first. Page changes go through
 * OpenPageAt, which raises changeCurrentIndex, opens the tab and shows the player's own alliance
 * row only on the tier they belong to.
 */
using UnityEngine;
using System;
using System.Collections;
using PrivetorUtilities;

public class AvALeaderboardDialog : MonoBehaviour
{
    /// <summary>
    /// Listener signature for page switches: receives the page index after clamping to
    /// non-negative, and whether the caller asked for a loading screen.
    /// </summary>
    public delegate void ChangeCurrentIndex( int index, bool showLoadingScreen );

    public event ChangeCurrentIndex changeCurrentIndex;

    public event EventHandler OnClickAvADetail;

    public event EventHandler OnClickAvAReward;

    public event EventHandler OnClickGotoAvAView;
    /**
     * Some UI variable
     */
    public ButtonsListNavigation Navigation;
    public TableView tableView;

	public AvALeaderboardListItem itemTemplate;
    public TableViewItemMore LeaderBoardListItemMoreTemplate;
    public GameObject DetailHelpDialog;
    
    public UILabel LABEL_GO2AVA;
    public UILabel LABEL_REWARDS;
    public UILabel LABEL_UPPER_TIP1;
    public UILabel LABEL_END_IN;
    public UILabel LABEL_EVENT_END_IN;
    public UILabel LABEL_ROUND_LEFT;
    
    public UILabel LABEL_TITLE;
    public UILabel LABEL_LEADERBOARD_RANK;
    public UILabel LABEL_LEADERBOARD_FLAG;
    public UILabel LABEL_LEADERBOARD_ALLIANCE_NAME;
    public UILabel LABEL_LEADERBOARD_SCORE;

    public UILabel LABEL_PLAYER_RANK;
    public UILabel LABEL_PLAYER_ALLIANCE_NAME;
    public UILabel LABEL_PLAYER_REALM;
    public UILabel LABEL_PLAYER_SCORE;
    public UILabel LABEL_PLAYER_TIER_TIP;

    public AllianceFlagView MY_ALLIANCE_FLAG;
    public UISprite SPRITE_TIER;

    public LoadTexture themeBg;

    /**
     * End of UI variable
     */
    private int currentIndex  = -1;
    
    /// <summary>
    /// Parent button of LABEL_GO2AVA; Start finds it and Update toggles it every server second.
    /// </summary>
    private UIImageButton m_avaButton;
    /// <summary>
    /// Server second last handled by Update; it starts at 0, so the first frame with a non-zero
    /// server time always runs.
    /// </summary>
    private int m_lastTime;
    /// <summary>
    /// Phase seen on the previous handled tick, -1 until a state has been observed; a change from
    /// one known phase to another triggers a sign-up check.
    /// </summary>
    private int m_lastPhase = -1;


    void Awake() {

        // Tab setup runs only in play mode, so in the editor no pages are built and no events are
        // hooked on this object.
        if (Application.isPlaying)
        {
            themeBg.spriteName = "ava_poster";

            Navigation.TableDown0 = "avaflag_fenye_touch";
            Navigation.TableDown1 = "avaflag_fenye_touch";

            Navigation.ButtonSelected += OnNavigationButtonSelected;

            ArrayList texts = new ArrayList ();

            Navigation.Width = 500;
            Navigation.BG_OFFSET = 80;

            texts.Add (DI18n.T ("ava.tier1.name"));
            texts.Add (DI18n.T ("ava.tier2.name"));
            texts.Add (DI18n.T ("ava.tier3.name"));
            
            // One page per tier text, keyed "0", "1" and "2"; the button index therefore equals
            // the index that OpenPageAt compares with MyTier.
            for( int i =0 ; i<3 ; i++)
            {
                Navigation.AddPageAt(i, i.ToString(), texts[i].ToString(), null);
            }
            
            // Scales every label under the navigation, including the tab captions just added.
            UILabel[] t_label = Navigation.GetComponentsInChildren<UILabel>();
            for (int j = 0; j < t_label.Length; j++)
            {
                t_label[j].gameObject.transform.localScale = new Vector3(25, 25, 1f);
            }

            tableView.onTableViewDragFinished = LoadAllIcon ;
            tableView.onTableViewDragBegin = StopLoadAllIcon;


            Navigation.transform.localPosition = new Vector3(-8, Navigation.transform.localPosition.y, Navigation.transform.localPosition.z);
            
            // Only the checkmarks of buttons 1 and 2 get their rotation reset; button 0 keeps its
            // own.
            Navigation.GetButtonAt(1).transform.Find("Checkmark").rotation = Quaternion.identity;
            Navigation.GetButtonAt(2).transform.Find("Checkmark").rotation = Quaternion.identity;
            
       
            // Each tab gets its own selected and unselected sprite, numbered 1 to 3 for buttons 0
            // to 2.
            Navigation.GetButtonAt(0).transform.Find("Checkmark").GetComponent<UISlicedSprite>().spriteName = "avaflag_fenye_touch_1";
            Navigation.GetButtonAt(1).transform.Find("Checkmark").GetComponent<UISlicedSprite>().spriteName = "avaflag_fenye_touch_2";
            Navigation.GetButtonAt(2).transform.Find("Checkmark").GetComponent<UISlicedSprite>().spriteName = "avaflag_fenye_touch_3";
            
            Navigation.GetButtonAt(0).transform.Find("InactiveBG").GetComponent<UISlicedSprite>().spriteName = "avaflag_fenye_normal_1";
            Navigation.GetButtonAt(1).transform.Find("InactiveBG").GetComponent<UISlicedSprite>().spriteName = "avaflag_fenye_normal_2";
            Navigation.GetButtonAt(2).transform.Find("InactiveBG").GetComponent<UISlicedSprite>().spriteName = "avaflag_fenye_normal_3";
        }
    }
    
    void Start()
    {
      
       
        LABEL_GO2AVA.text   = DI18n.T("ava.timeline.goto");
        LABEL_REWARDS.text  = DI18n.T("common.reward");

        LABEL_UPPER_TIP1.text = DI18n.T("ava.event1.description");
        
        LABEL_END_IN.text = string.Empty;
        LABEL_EVENT_END_IN.text = string.Empty;
        LABEL_ROUND_LEFT.text = string.Empty;

        LABEL_TITLE.text                = DI18n.T("common.leaderboards");
        LABEL_LEADERBOARD_RANK.text     = DI18n.T("common.ranking");
        LABEL_LEADERBOARD_FLAG.text     = DI18n.T("common.banner");
        LABEL_LEADERBOARD_ALLIANCE_NAME.text = DI18n.T("common.alliancename");
        LABEL_LEADERBOARD_SCORE.text    = DI18n.T("common.score");

        // Update dereferences this button, so it must be found here before the first Update tick.
        m_avaButton =LABEL_GO2AVA.transform.parent.gameObject.GetComponent<UIImageButton>();
    }


    void Update()
    {
        int currentSeconds = ApplicationVO.CurrentServerTime;
        
        // Returns while the server second is unchanged, so the work below runs at most once per
        // second; server times 100, 100, 101 run on the first and third frames only.
        if( (currentSeconds - m_lastTime) == 0 ){ 
            return ; 
        }
        
        m_lastTime = currentSeconds;
        
        AvAProxy ava = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;
        
        AvAFlowControlDelegate.TimeState state = ava.FlowControlDelegate.State;
        
        if( state != null )
        {
            string desc = string.Empty;
            
            // Re-shown on every tick; phase 4 may hide it again below once all rounds are
            // completed.
            LABEL_END_IN.gameObject.SetActive(true);
            
            // Phase 1: the button stays disabled with the sign-up caption, and the countdown shows
            // the time until the next round.
            if( state.phase == 1 )
            {
                m_avaButton.isEnabled = false;
                LABEL_GO2AVA.text = DI18n.T("common.signup");
                desc = DI18n.T("ava.timeline.next_round_begin");
            }
            else if( state.phase == 2 )
            {
                // Phase 2: sign-up is open, so the button is enabled only for players not yet
                // signed up.
                if( ava.BattleDelegate.AlreadySignUp )
                {
                    m_avaButton.isEnabled = false;
                    LABEL_GO2AVA.text = DI18n.T("ava.timeline.goto");
                }
                else
                {
                    m_avaButton .isEnabled =true;
                    LABEL_GO2AVA.text = DI18n.T("common.signup");
                }
                
                desc = DI18n.T("ava.timeline.signup_end_in");
            }
            else if( state.phase == 3 )
            {
                // Phase 3: the button is disabled for everyone; only the caption depends on
                // sign-up status.
                m_avaButton.isEnabled = false;
                if( ava.BattleDelegate.AlreadySignUp )
                {
                    LABEL_GO2AVA.text = DI18n.T("ava.timeline.goto");
                }
                else
                {
                    LABEL_GO2AVA.text = DI18n.T("common.signup");
                }
                desc = DI18n.T("ava.timeline.battle_begin");
            }
            else if( state.phase == 4 )
            {
                if( ava.BattleDelegate.AlreadySignUp )
                {
                    // Phase 4: a signed-up player can enter until one second before the next key
                    // time. With nextKeyTime 1000 the button is enabled up to second 998 and
                    // disabled from 999.
                    if( currentSeconds < state.nextKeyTime - 1) {
                        m_avaButton .isEnabled = true;
                    }
                    else {
                        m_avaButton.isEnabled = false;
                    }
                    
                    LABEL_GO2AVA.text = DI18n.T("ava.timeline.goto");
                }
                else
                {
                    m_avaButton .isEnabled = false;
                    LABEL_GO2AVA.text = DI18n.T("common.signup");
                }
                desc = DI18n.T("ava.timeline.battle_end");

                // After the last round the countdown label is hidden and the button is disabled,
                // overriding the choice made above.
                if( state.roundsCompleted )
                {
                    LABEL_END_IN.gameObject.SetActive(false);

                    m_avaButton.isEnabled = false;
                }
            }
            
            // Seconds until the next phase boundary: nextKeyTime 1300 at second 1000 gives 300.
            // For a phase outside 1 to 4, desc stays empty and the button keeps its state from the
            // previous tick, but the labels are still refreshed.
            int eventEndIn = state.nextKeyTime -currentSeconds;
            
            LABEL_END_IN.text = desc + " " + StringFormatter.FormatTime8(eventEndIn, 2);
            
            eventEndIn = state.eventEndTime - currentSeconds;
            
            LABEL_EVENT_END_IN.text = DI18n.T("ava.timeline.event_end") + " " + StringFormatter.FormatTime8(eventEndIn, 2);
            
            LABEL_ROUND_LEFT.text = DI18n.T("ava.round.left") + " " + state.leftRounds;
            
            // Callback for the sign-up check. A non-null result stores the tier and round id on
            // the proxy, and OpenPageAt later reads that tier through MyTier.
            Action<AvABattleDelegate.SignUpResult> action = (signUpResult) => {
                
                if (signUpResult != null) { 
                    ava.MyTier = signUpResult.tier; 
                    ava.BattleDelegate.LastRoundIdOnEnterMap = signUpResult.event_round_id; 
                }
            };
            
            // The first observed phase is only recorded. CheckSignUp runs on a later change, such
            // as 1 to 2, and not when the dialog first sees a state.
            if( m_lastPhase == -1 )
            {
                m_lastPhase = state.phase;
            }
            else if( m_lastPhase != state.phase )
            {
                m_lastPhase = state.phase;
                ava.BattleDelegate.CheckSignUp( action, true );
            }
        }
        else
        {
            // With no flow-control state, the button is disabled and shows the sign-up caption.
            m_avaButton .isEnabled = false;
            LABEL_GO2AVA.text = DI18n.T ("common.signup");
        }
    }

    public void onClickAvAButton( AvALeaderboardDialogMediator mediator, AvAProxy ava, DialogsProxy dialogProxy )
    {
       ava.RequestGoIntoScene();
    }

    public void LoadAllIcon()
    {
    }

    public void StopLoadAllIcon() {
        tableView.VisibleItems.ForEach ((i) => {});
    }

    /// <summary>
    /// Before any page has been opened, currentIndex is -1, which OpenPageAt turns into page 0.
    /// </summary>
    public void OpenCurrentPage()
    {
        OpenPageAt (currentIndex);
    }

    private void UpdateMyAllianceInfo( bool show )
    {
        // Returns when the player-row labels are not assigned, so the other player-row references
        // are touched only when LABEL_PLAYER_RANK is set.
        if( LABEL_PLAYER_RANK == null )
        {
            return ;
        }
        
        LABEL_PLAYER_RANK.gameObject.SetActive(show);
        LABEL_PLAYER_ALLIANCE_NAME.gameObject.SetActive(show);
        LABEL_PLAYER_REALM.gameObject.SetActive(show);
        LABEL_PLAYER_SCORE.gameObject.SetActive(show);

        MY_ALLIANCE_FLAG.gameObject.SetActive(show);
        // The tier tip is the inverse of the player row: it appears on tiers the player's alliance
        // is not in.
        LABEL_PLAYER_TIER_TIP.gameObject.SetActive(!show);
    }
    
    void OnNavigationButtonSelected(object target, ButtonsListNavigation.EventArgs args)
    {
        // Tab clicks always request the loading screen, through the default argument.
        OpenPageAt (args.SelectedButtonIndex);
    }

    public void OpenPageAt(int index, object data = null, bool showLoadingScreen = true)
    {
        // Negative indexes, such as the initial -1, become 0.
        index = (index < 0) ? 0 : index;

        // Listeners are told before the navigation switches and before currentIndex changes, so
        // during the call they still see the old currentIndex.
        if( changeCurrentIndex != null )
        {
            changeCurrentIndex(index,showLoadingScreen);
        }
        
        Navigation.OpenPageAt (index, data);
        currentIndex = index;
        
        AvAProxy ava = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;
        
        // The player's own row is shown only when the page index equals the tier stored on the
        // proxy.
        UpdateMyAllianceInfo( currentIndex == ava.MyTier );
        
        // The sprite name is built from index + 3, so index 0 gives "avaflag_fenye_touch_03".
        SPRITE_TIER.spriteName = "avaflag_fenye_touch_0" + (index + 3);
    }

    /// <summary>
    /// Each of these three raises its event with this dialog as sender and empty args, and does
    /// nothing when nothing is subscribed.
    /// </summary>
    public void OnOpenDetailDialog() {
        
        if(OnClickAvADetail != null) { OnClickAvADetail(this, EventArgs.Empty); }
    }
    
    public void OnOpenRewardDialog() {
        
        if(OnClickAvAReward != null) { OnClickAvAReward (this, EventArgs.Empty); }
    }
    
    public void OnGotoView() {
        
        if(OnClickGotoAvAView != null) { OnClickGotoAvAView(this, EventArgs.Empty); }
    }
}

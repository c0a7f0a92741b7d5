/*
 * Fills a report header for each report type. Each SetData overload sets the result text and
 * starts an async load of a result texture. It then calls FormatUI to pick one of two layouts. The
 * tall battle layout shows both sides' short info, the time, the report id and an optional details
 * button; the compact layout serves every other report type. FormatUI also sets the header's
 * ReportLayout height.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReportTitle : MonoBehaviour {
	public UILabel lblResult;
	public UITexture texResult;
	public UISprite sprTitle;

	public ReportBattleShortInfo myInfo;
	public ReportBattleShortInfo enemyInfo;

	public UILabel lblTime;
	
	public UILabel lblMsgID;
	public UIImageButton btnDetail;
	
	public UISlicedSprite sprLine;
	
	public LoadTexture sprVS;
	
	void SetTexture( string texture ) {
		
		// The texture stays invisible until loading ends. The callback checks texResult because
		// the header may be destroyed by then, and hides the object when no texture arrives.
		texResult.alpha = 0;
		AssetManager.Instance.GetReportTexture( "report_" + texture, ( Texture2D obj ) => {
			if ( texResult != null )
			{ 
				if ( obj != null )
				{
					texResult.mainTexture = obj;
					texResult.alpha = 1f;
					texResult.gameObject.SetActive( true) ;
				}
				else
				{
					texResult.gameObject.SetActive( false );
				}
			}
		}, this.texResult );
	}
	
	/// <summary>
	/// report is read only when battle is true, so the compact layout is called without it.
	/// </summary>
	private void FormatUI( bool battle, BattleReportVO report = null ){
		
		Transform tran = texResult.transform;
		
		if ( battle )
		{
			myInfo.gameObject.SetActive( true );
			enemyInfo.gameObject.SetActive( true );
			sprVS.gameObject.SetActive( true );
			sprVS.spriteName = "report_vs";
			
			tran.localPosition = new Vector3(0, 0, -1);
			tran.localScale 	= new Vector3(768, 258, 1);
			
			this.GetComponent<ReportLayout>().height = 235;
			
			// Time is shown in UTC.
			lblTime.text = report.created_at.ToUniversalTime().ToString( "MMM d, HH:mm" );
			
			Dictionary<string, object> parm = new Dictionary<string, object>();
			parm[ "id" ] = report.id.ToString();
			
			lblMsgID.text = PrivetorUtilities.DI18n.T( "dialogs.report.battleid", parm ) + " " + PrivetorUtilities.DI18n.T( "common.realm" ) + ": " + PlayerProxy.Instance.PlayerVO.realm_id;
			lblTime.gameObject.SetActive(true);
			lblMsgID.gameObject.SetActive(true);
			DetialButton(true);
			sprLine.gameObject.SetActive(true);
		}
		else
		{
			myInfo.gameObject.SetActive( false );
			enemyInfo.gameObject.SetActive( false );
			sprVS.gameObject.SetActive( false );
			
			tran.localPosition = new Vector3(0, 0, -1);
			tran.localScale 	= new Vector3(768, 178, 1);
			
			this.GetComponent<ReportLayout>().height = 167;
			
			lblTime.gameObject.SetActive( false);
			lblMsgID.gameObject.SetActive( false );
			DetialButton(false);
			sprLine.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// The details button shows only in the battle layout and only while the
	/// SEPARATE_POWER_FROM_PLAYER_LEVEL feature flag is on.
	/// </summary>
	private void DetialButton(bool visible){
		if(visible && ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.SEPARATE_POWER_FROM_PLAYER_LEVEL)){
			btnDetail.gameObject.SetActive(true);
		} else {
			btnDetail.gameObject.SetActive(false);
		}
	}
	
	public void SetData( BattleReportVO report ) {
		
		sprTitle.gameObject.SetActive( true );
		
		bool win = report.IsWinner;
		
		lblResult.text = win ? PrivetorUtilities.DI18n.T( "dialogs.report.win" ) : PrivetorUtilities.DI18n.T( "dialogs.report.defeated" );
		btnDetail.transform.Find("Label").GetComponent<UILabel>().text = PrivetorUtilities.DI18n.T( "common.details" );
		SetTexture( ( win ) ? "win" : "defeat" );
		
		FormatUI( true, report);
		
		// The self and enemy panels get opposite win flags.
		myInfo.SetData( win, ( report.Self.name ), report.Self.location.x, report.Self.location.y, true, report.Self );
		
		enemyInfo.SetData( !win, ( report.Enemy.name ), report.Enemy.location.x, report.Enemy.location.y, false, report.Enemy); 
	}
	
	public void SetData_AvA( BattleReportVO report, bool isWinner, bool isAttacker ) {
		
		sprTitle.gameObject.SetActive( true );

		lblResult.text = isWinner ? PrivetorUtilities.DI18n.T( "dialogs.report.win" ) : PrivetorUtilities.DI18n.T( "dialogs.report.defeated" );
		
		btnDetail.transform.Find("Label").GetComponent<UILabel>().text = PrivetorUtilities.DI18n.T( "common.details" );
		
		SetTexture( ( isWinner ) ? "win" : "defeat" );
		
		FormatUI( true, report );
		
		// Runs after FormatUI so the details button stays hidden for AvA battles whatever the
		// feature flag says.
		DetialButton(false);
		
		// Sides come from isAttacker, not from report.Self and report.Enemy.
		BaseReportVO.BattleArmy playerArmy = isAttacker ? report.attacker : report.defender;
		BaseReportVO.BattleArmy opponentArmy = !isAttacker ? report.attacker : report.defender;

		myInfo.SetData_AvA( isWinner, ( playerArmy.name ), playerArmy.location.x, playerArmy.location.y, true, playerArmy );
		
		enemyInfo.SetData_AvA( !isWinner, ( opponentArmy.name ), opponentArmy.location.x, opponentArmy.location.y, false, opponentArmy);   
	}

	public void SetData( ArenaProxy.ArenaReportVO report ) {
		
		sprTitle.gameObject.SetActive( true );
		
		bool win = report.win;
		
		lblResult.text = win ? PrivetorUtilities.DI18n.T( "dialogs.report.win" ) : PrivetorUtilities.DI18n.T( "dialogs.report.defeated" );
		SetTexture( ( win ) ? "win" : "defeat" );
		
		this.FormatUI( false );
	}

	public void SetData(SpyReportVO report)
	{
		sprTitle.gameObject.SetActive( true );

		// The spying side sees a spy success or a defeat; the spied-on side sees a win or the
		// enemy spy text, each with a matching texture.
		if (report.IsAttacker)
		{
			lblResult.text = report.IsWinner ? PrivetorUtilities.DI18n.T ("dialogs.report.spy") : PrivetorUtilities.DI18n.T ("dialogs.report.defeated");
			SetTexture (report.IsWinner ? "spy_success" : "spydeath");
		}
		else
		{
			lblResult.text = report.IsWinner ? PrivetorUtilities.DI18n.T ("dialogs.report.win") : PrivetorUtilities.DI18n.T ("dialogs.report.enemyspy");
			SetTexture (report.IsWinner ? "win" : "defeat");
		}

		FormatUI( false );
	}
	
	public void SetData_AvA( SpyReportVO report ) {

		sprTitle.gameObject.SetActive( true );
		int currentPlayerId = AvAProxy.Instance.BattleDelegate.PlayerPlayer.id;
		// A win needs the winner string to name the side whose player_id matches the current AvA
		// player. A player on neither side counts as not attacking and not winning, so sees
		// enemyspy with the defeat texture.
		bool isWin = (report.winner == "attacker" && report.attacker.player_id == currentPlayerId) || (report.winner == "defender" && report.defender.player_id == currentPlayerId);
		bool isAttacker = (report.attacker.player_id == currentPlayerId);
		if ( isAttacker )
		{
			lblResult.text = isWin ? PrivetorUtilities.DI18n.T("dialogs.report.spy") : PrivetorUtilities.DI18n.T("dialogs.report.defeated");
			SetTexture (isWin ? "spy_success" : "spydeath");
		}
		else
		{
			lblResult.text = isWin ? PrivetorUtilities.DI18n.T ("dialogs.report.win") : PrivetorUtilities.DI18n.T ("dialogs.report.enemyspy");
			SetTexture (isWin ? "win" : "defeat");
		}

		FormatUI( false );
	}
	
	public void SetData(ReinforcementsReportVO report)
	{
		// Non-combat reports have no result text and hide the title sprite.
		lblResult.text = string.Empty;
		SetTexture (("reinforce"));
		
		sprTitle.gameObject.SetActive( false );
		
		FormatUI( false );
	}
	
	public void SetData(TransportReportVO report)
	{
		lblResult.text = string.Empty;
		SetTexture (("supplies") );

		sprTitle.gameObject.SetActive( false );
		
		FormatUI( false );
	}
	
	public void SetData(AvASummaryReportVO report)
	{
		lblResult.text = string.Empty;
		SetTexture (("reinforce"));
		
		sprTitle.gameObject.SetActive( false );
		
		FormatUI( false );
	}
}

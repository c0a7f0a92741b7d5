/*
 * Fills one spy report panel from a SpyReportVO, with SetData as the entry point. SetData fills
 * SpyHead with the attacker's spy counts. When report.IsAttacker is true, ShowSpy fills the target
 * info and appends intel rows to detectedTable, then resizes the panel to fit them. Otherwise
 * ShowBeSpy fills SpyDefenderHead instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReportSpy : MonoBehaviour {
	/// <summary>
	/// Raised by OnLinkButtonClicked with the coordinate button's UIButtonLink.
	/// </summary>
	public event System.EventHandler<ListItem.ItemEventArgs> LinkButtonCLicked;
	
	public UILabel lblTargetTitle;
	public LoadTexture icoTarget;
	public UILabel lblTargetName;
	public UISprite rankIco;
	public UILabel lblTargetCoord;
	public UIButton btnTargetCoord;
	public UILabel lblLastLogin;
	public ReportTable detectedTable;
	public UISprite sprBackground;
	
	public GameObject DetectedTitle;
	public GameObject DetectedDetail;
	public GameObject DetectedDetailWithIcon;
	
	public GameObject dragonDetailTemplate;
	
	public ReportSpyHead SpyHead;
	public ReportSpyHead SpyDefenderHead;

	public GameObject SpyTableGroup;

	void Start()
	{
		// Row templates stay inactive, and ReportTable.Create activates each copy it makes, so
		// only the copies appear.
		DetectedTitle.SetActive( false );
		DetectedDetail.SetActive( false );
		DetectedDetailWithIcon.SetActive( false );
		dragonDetailTemplate.SetActive( false );
	}
	
	/// <summary>
	/// Icon precedence: a positive player_id gives Fortress even when the army is flagged NPC, then
	/// NPCs get their own icon, then a map sprite built from the lowercased terrain name; with no
	/// location or terrain the name is empty.
	/// </summary>
	string SpyTargetIcon(BaseReportVO.BattleArmy army) {
		if (army.player_id > 0) {
			return "Fortress";
		}
		
		if (army.IsNpc) {
			return "instance1";
		}
		
		if (army.location != null && army.location.terrain != null) {
			return "map_" + army.location.terrain.ToLower();
		}
		
		return string.Empty;
	}
	
	/// <summary>
	/// NPC titles come from a campaign key that uses player_level as the task number, so level 3
	/// reads campaigns.task-3.title. Other armies must have a location: a field boss at those
	/// coordinates shows its bare name, anyone else gets the name plus level in parentheses.
	/// </summary>
	public static string SpyTargetTitle(BaseReportVO.BattleArmy army) {
		if (army.IsNpc) {
			return PrivetorUtilities.DI18n.T(string.Format("campaigns.task-{0}.title", army.player_level));
		}
		
		if (FieldBossProxy.Instance.JudgeFieldBossForCurrentMap(army.location.x, army.location.y))
		{
			return army.name;
		}
		
		return army.name + " (" + PrivetorUtilities.DI18n.T("common.level-abbreviation") + " " + army.player_level + ")";
	}
	
	/// <summary>
	/// Appends up to four sections, troops, resources, research and basilica, each only when its
	/// dictionary has entries and each led by a DetectedTitle row; a negative value shows the
	/// common.unknown text.
	/// </summary>
	void ShowTroopTable( SpyReportVO report ) {
		if ( report.intel.defenders != null && report.intel.defenders.Count > 0 ) {

			detectedTable.Create( DetectedTitle ).transform.Find( "title").GetComponent<UILabel>().text = PrivetorUtilities.DI18n.T( "dialogs.report.troopsdetected" );

			foreach ( KeyValuePair<string, int> kp in report.intel.defenders ) {
				GameObject otherLine = detectedTable.Create( DetectedDetail );
				otherLine.transform.Find( "name" ).GetComponent<UILabel>().text = PrivetorUtilities.DI18n.T( "troops." + kp.Key.ToLower() + ".name" );
				otherLine.transform.Find( "count" ).GetComponent<UILabel>().text = ( kp.Value >= 0 ) ? PrivetorUtilities.Utils.FormattedNumber( kp.Value ) : PrivetorUtilities.DI18n.T( "common.unknown" );
				// The level label shows only for troops listed in unit_levels; a level of zero or
				// less leaves it blank but still sets its colour.
				if (report.intel.unit_levels != null && report.intel.unit_levels.ContainsKey(kp.Key.ToString())){
					int unitLv = report.intel.unit_levels[kp.Key.ToString()];
					otherLine.transform.Find("level").GetComponent<UILabel>().gameObject.SetActive(true);
					otherLine.transform.Find("level").GetComponent<UILabel>().text = unitLv <= 0 ? string.Empty : PrivetorUtilities.DI18n.T("common.level-abbreviation") + unitLv.ToString();
					otherLine.transform.Find("level").GetComponent<UILabel>().color = NGUITools.ParseColor(TroopConstants.ColorByLv(unitLv), 0);
				} else {
					otherLine.transform.Find("level").GetComponent<UILabel>().gameObject.SetActive(false);
				}

				// The tier is advLevel/5+1 and the label is one-based, so advLevel 7 gives
				// troop_quanlity_2 and 8.
				if (report.intel.unit_adv_levels != null && report.intel.unit_adv_levels.ContainsKey(kp.Key.ToString())){
					int advLevel = report.intel.unit_adv_levels[kp.Key.ToString()];
					Transform trans = otherLine.transform.Find("adv");
					trans.gameObject.SetActive(true);
					int advType = advLevel/5+1;
					trans.Find("troop_adv").GetComponent<UISprite>().spriteName = "troop_quanlity_" + advType;
					trans.Find("troop_adv_lv").GetComponent<UILabel>().text = (advLevel+1).ToString();
				}
			}
		}

		if ( report.intel.resources != null && report.intel.resources.Count > 0 ) {

			detectedTable.Create( DetectedTitle ).transform.Find( "title").GetComponent<UILabel>().text = PrivetorUtilities.DI18n.T( "dialogs.report.resourcedetected" );

			// Only these five keys are listed, in this order; other resource keys are ignored.
			string[] resources =  { "food", "wood", "stone", "ore", "gold" };

			foreach ( string type in resources ) {
				if ( report.intel.resources.ContainsKey( type ) ) {
					GameObject otherLine = detectedTable.Create( DetectedDetailWithIcon );
					// Title-casing under the current thread culture turns food into
					// resource_Food_icon.
					otherLine.transform.Find( "icon" ).GetComponent<UISprite>().spriteName = "resource_" + System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase( type ) + "_icon";
					otherLine.transform.Find( "name" ).GetComponent<UILabel>().text = PrivetorUtilities.DI18n.T(  "common." + type );
					long count = report.intel.resources[ type ];
					otherLine.transform.Find( "count" ).GetComponent<UILabel>().text = ( count >= 0 ) ? PrivetorUtilities.Utils.FormattedNumber( count ) : PrivetorUtilities.DI18n.T( "common.unknown" );
				}
			}
		}
		
		if ( report.intel.research != null && report.intel.research.Count > 0 ) {

			detectedTable.Create( DetectedTitle ).transform.Find( "title").GetComponent<UILabel>().text = PrivetorUtilities.DI18n.T( "dialogs.report.research-detected" );
			
			foreach ( KeyValuePair<string, int> kp in report.intel.research ) {
				GameObject otherLine = detectedTable.Create( DetectedDetail );
				otherLine.transform.Find( "name" ).GetComponent<UILabel>().text = PrivetorUtilities.DI18n.T( "research." + kp.Key.ToLower() + ".name" );
				otherLine.transform.Find( "level" ).GetComponent<UILabel>().gameObject.SetActive( false );
				otherLine.transform.Find( "count" ).GetComponent<UILabel>().text = ( kp.Value >= 0 ) ? PrivetorUtilities.Utils.FormattedNumber( kp.Value ) : PrivetorUtilities.DI18n.T( "common.unknown" );
			}
		}

		if ( report.intel.basilica_detected != null && report.intel.basilica_detected.Count > 0 ) {

			detectedTable.Create( DetectedTitle ).transform.Find( "title").GetComponent<UILabel>().text = PrivetorUtilities.DI18n.T( "Spyreport.basilica.title" );
			
			foreach ( KeyValuePair<string, float> kp in report.intel.basilica_detected ) {

				GameObject otherLine = detectedTable.Create( DetectedDetail );
				otherLine.transform.Find( "name" ).GetComponent<UILabel>().text = PrivetorUtilities.DI18n.T( "common." + kp.Key.ToString() );
				otherLine.transform.Find( "level" ).GetComponent<UILabel>().gameObject.SetActive( false );
				otherLine.transform.Find( "count" ).GetComponent<UILabel>().text = ( kp.Value >= 0 ) ? kp.Value + "%" : PrivetorUtilities.DI18n.T( "common.unknown" );
			}
		}
	}
	
	/// <summary>
	/// Boss targets get one health row, and only when defenders holds black_hole.
	/// </summary>
	void ShowBossTable( SpyReportVO report ) {
		if ( report.intel.defenders != null && report.intel.defenders.ContainsKey( "black_hole" ) )
		{
			detectedTable.Create( DetectedTitle ).transform.Find( "title").GetComponent<UILabel>().text = PrivetorUtilities.DI18n.T( "dialogs.report.troopsdetected" );
			GameObject otherLine = detectedTable.Create(dragonDetailTemplate);
			otherLine.transform.Find( "name" ).GetComponent<UILabel>().text = PrivetorUtilities.DI18n.T( "troops." + BaseReportVO.BattleArmy.BOSS_NAME + ".name" );

			var health = report.intel.defenders["black_hole"];
			// Health is a percentage: 60 fills the slider to 0.6, and zero or less empties it.
			otherLine.transform.Find("slider").GetComponent<UISlider>().sliderValue = health > 0 ? (float)health / (float)100 : 0;
		}
	}
	
	void ShowSpy( SpyReportVO report ) {

		lblTargetTitle.text = PrivetorUtilities.DI18n.T( "common.target" );
		icoTarget.spriteName = SpyTargetIcon( report.defender );
		
		lblTargetName.text = SpyTargetTitle(report.defender);
		
		// NPC targets get no coordinates, a disabled link setup and no last login; a
		// spy_last_login of 0 also leaves the login blank.
		lblTargetCoord.text = report.Enemy.IsNpc ? string.Empty : string.Format("[{0},{1}]", report.defender.location.x, report.defender.location.y);
				
		ReportView.SetLinkButtonData( (report.Enemy.IsNpc) ? false : true, btnTargetCoord, report.defender.location.x, report.defender.location.y);
		
		if ( report.Enemy.IsNpc || report.spy_last_login == 0 ) {
			lblLastLogin.text = string.Empty;
		}
		else {
			lblLastLogin.text = string.Format( "{0}: {1}", PrivetorUtilities.DI18n.T( "dialogs.report.lastlogin" ), PrivetorUtilities.Utils.FromUnixTime( report.spy_last_login ).ToString( "MMM d, HH:mm" ) );
		}
				
		if (report.defender.IsBoss) {
			ShowBossTable( report );
		} else {
			ShowTroopTable( report );
		}
		
		// Must run after the rows exist: a table at y -200 with rows totalling 300 gives 500, and
		// a background at y -50 is scaled to 450 so both end at the same bottom edge.
		float layoutHeight = Mathf.Abs(detectedTable.transform.localPosition.y) + detectedTable.TotalHeight();

		gameObject.GetComponent<ReportLayout>().height = layoutHeight;
		Vector3 scale = sprBackground.transform.localScale;
		scale.y = layoutHeight - Mathf.Abs(sprBackground.transform.localPosition.y);
		sprBackground.transform.localScale = scale;
		
		// For player targets the rank icon takes the name's old position and the name moves right
		// by the icon's x scale: name at x 100 and scale 40 put the icon at 100 and the name at
		// 140.
		rankIco.gameObject.SetActive( false );
		if(report.defender.player_id > 0)
		{
			rankIco.gameObject.SetActive( true );
			Vector3 originPosition = rankIco.transform.localPosition;
			
			Vector3 namePosition = lblTargetName.transform.localPosition;
			originPosition = namePosition;
			namePosition.x = originPosition.x + rankIco.transform.localScale.x;
			lblTargetName.transform.localPosition = namePosition;
			rankIco.transform.localPosition = originPosition;
			
			ArenaConstants.SetRank(rankIco, report.defender.arena_title, lblTargetName, originPosition);
		}
	}
	
	/// <summary>
	/// The SPY entry is read as fought, survived and injured; a two-element array gets injured 0,
	/// and a missing entry shows zeros.
	/// </summary>
	void ShowBeSpy( SpyReportVO report ) {
		Dictionary<string, int[]> selfUnit = report.defender.SelfUnits;
		int[] spyUnit = null;
		if (selfUnit != null && selfUnit.ContainsKey(TroopConstants.SPY)){
			spyUnit = selfUnit[TroopConstants.SPY];
			if(spyUnit.Length == 2){
				spyUnit = new int[]{spyUnit[0], spyUnit[1], 0};
			}
		}
		if(spyUnit == null)
			spyUnit = new int[]{0,0,0};
		SpyDefenderHead.UpdateUI(false, !report.IsAttacker, spyUnit[0], spyUnit[1], spyUnit[2]);
	}

	public void SetData( SpyReportVO report ) {

		SpyHead.gameObject.SetActive(true);
		int[] attackerUnit = null;
		if ( report.attacker.units != null && report.attacker.units.ContainsKey(TroopConstants.SPY) ){
			attackerUnit = report.attacker.units[TroopConstants.SPY];
			if(attackerUnit.Length == 2){
				attackerUnit = new int[]{attackerUnit[0], attackerUnit[1], 0};
			}
		}
		if(attackerUnit == null)
			attackerUnit = new int[]{0,0,0};
		SpyHead.UpdateUI(true, report.IsAttacker, attackerUnit[0], attackerUnit[1], attackerUnit[2]);

		// Target info and intel appear only in the attacker view; the defender view shows the
		// second spy head instead.
		SpyTableGroup.gameObject.SetActive(report.IsAttacker);
		SpyDefenderHead.gameObject.SetActive(!report.IsAttacker);
		

		if ( report.IsAttacker )
			ShowSpy( report );
		else
			ShowBeSpy( report );
	}
	
	/// <summary>
	/// Does nothing unless a handler is subscribed and the coordinate button carries a
	/// UIButtonLink.
	/// </summary>
	public void OnLinkButtonClicked()
	{
		if (this.LinkButtonCLicked != null)
		{
			UIButtonLink button = this.btnTargetCoord.GetComponent<UIButtonLink>();
			if (button != null)
			{
				LinkButtonCLicked(this, new ListItem.ItemEventArgs(button));
			}
		}
	}
}

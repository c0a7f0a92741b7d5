/*
 * Builds one side's section of an arena battle report as a stacked ReportTable. The section holds
 * a header with name, military rank and rank change, optional general and dragon blocks, a troop
 * table, and a bottom bar, and the background is then resized to the total height. The public
 * SetData turns the report into a view model for the attacker or defender side and hands it to the
 * private SetData, which adds each block. Awake must run first to record the line positions that
 * the layout restores. Fold toggles the troop table and flips the fold button graphic.
 */
using UnityEngine;
using PrivetorUtilities;

public class ArenaReportArmy : ReportTable
{
	[AutoBind]
	public UILabel lblTitle;
	[AutoBind]
	public UISprite sprMilitary;
	[AutoBind]
	public UILabel lblName;
	[AutoBind]
	public UILabel lblMedals;
    [AutoBind]
    public UILabel lblPreRank;
    [AutoBind]
    public UISprite sprRankTo;
    [AutoBind]
    public UILabel lblCurRank;
    [AutoBind]
    public UISprite sprRankArrow;

	[AutoBind]
	public GameObject goHead;
	[AutoBind]
	public ReportTroopDetail _goTroopTitle;
	[AutoBind]
	public ReportTroopDetail _goTroopTemplate;
	[AutoBind]
	public GameObject goBottomBar;
	[AutoBind]
	public UIButton btnFold;
	[AutoBind]
	public UISprite sprBg;
	[AutoBind]
	public ReportClipTable tbTroops;
	[AutoBind]
	public Transform trLine1;
	[AutoBind]
	public Transform trLine2;
	[AutoBind]
	public Transform trLine3;
	
	public ReportGeneralDetail pfbReportGeneral;
	public ReportDragonDetail pfbReportDragon;
	
	ReportGeneralDetail generalDetail;
	/// <summary>
	/// Original local positions of trLine1, trLine2 and trLine3, taken once in Awake; SetData
	/// always lays the lines out from these values, so repeated calls don't drift.
	/// </summary>
	private Vector3[] vecLines;
	
	public void Awake()
	{
		vecLines = new Vector3[]{ trLine1.transform.localPosition, trLine2.transform.localPosition, trLine3.transform.localPosition };
	}
	
	public void SetData(ArenaProxy.ArenaReportVO report, bool attacker)
	{
        ArenaReportArmyVM vm = ArenaReportArmyVM.GetArmyVM(report, attacker);
        SetData(vm);
	}

    /// <summary>
    /// Lays widgets out left to right, starting at the first widget's x. Each right or centered
    /// pivot is changed to its left-side variant so x marks the left edge, and x then advances by
    /// relativeSize.x times localScale.x plus padding. Example: the first widget is at x 0 with
    /// relativeSize 1 and scale 40; with padding 10 the second starts at 50. Fewer than two widgets
    /// are left as they are.
    /// </summary>
    private void HorArrang(UIWidget[] widgets, float padding = 10)
    {
        if (widgets.Length > 1)
        {
            float x = widgets[0].transform.localPosition.x;
            foreach (var w in widgets)
            {
                if (w.pivot == UIWidget.Pivot.Right || w.pivot == UIWidget.Pivot.Center)
                {
                    w.pivot = UIWidget.Pivot.Left;
                }
                else if (w.pivot == UIWidget.Pivot.TopRight || w.pivot == UIWidget.Pivot.Top)
                {
                    w.pivot = UIWidget.Pivot.TopLeft;
                }
                else if (w.pivot == UIWidget.Pivot.BottomRight || w.pivot == UIWidget.Pivot.Bottom)
                {
                    w.pivot = UIWidget.Pivot.BottomLeft;
                }

                var pos = w.transform.localPosition;
                pos.x = x;
                w.transform.localPosition = pos;
                x += w.relativeSize.x * w.transform.localScale.x;
                x += padding;
            }
        }
    }

    private void SetData(ArenaReportArmyVM vm) {
        Add(goHead, false);
        lblTitle.text = vm.isAttacker ? DI18n.T("dialgos.report.attacker") : DI18n.T("dialgos.report.defender");

        ArenaConstants.SetRank(sprMilitary, vm.military, null, Vector3.zero);
        lblName.text = vm.name;
        // Rank 0 means no rank and is shown as the localized no-rank text, not as "0".
        lblPreRank.text = vm.preRank == 0 ? DI18n.T("common.norank") : vm.preRank + string.Empty;
        lblCurRank.text = vm.curRank == 0 ? DI18n.T("common.norank") : vm.curRank + string.Empty;
        // Uses the same rules as the history row, with an extra equal case. Example: pre 0, cur 12
        // is not equal, and the first test passes because pre is 0, giving rank_up.
        if (vm.curRank == vm.preRank)
        {
            sprRankArrow.spriteName = "rank_eq";
        }
        else if ((vm.curRank < vm.preRank && vm.curRank != 0) || vm.preRank == 0)
        {
            sprRankArrow.spriteName = "rank_up";
        }
        else if ((vm.curRank > vm.preRank && vm.preRank != 0) || vm.curRank == 0)
        {
            sprRankArrow.spriteName = "rank_down";
        }

        sprRankArrow.MakePixelPerfect();

        // Runs after the texts and the arrow sprite are set, because the spacing uses each
        // widget's current size.
        HorArrang(new UIWidget[] { lblPreRank, sprRankTo, lblCurRank, sprRankArrow }, 10f);

        if (vm.isSelf)
        {
            trLine2.gameObject.SetActive(true);
            trLine1.localPosition = vecLines[0];
            trLine2.localPosition = vecLines[1];
            trLine3.localPosition = vecLines[2];
            lblMedals.text = DI18n.T("common.earned") + ": " + vm.medals;
        }
        else
        {
            trLine2.gameObject.SetActive(false);
            trLine1.localPosition = (vecLines[0] + vecLines[1]) * 0.5f;
            trLine3.localPosition = (vecLines[1] + vecLines[2]) * 0.5f;
        }

        if (vm.general != null)
        {
            generalDetail = Create<ReportGeneralDetail>(pfbReportGeneral.gameObject);
            // Only z changes; x and y stay where Create placed the block.
            var localPos = generalDetail.transform.localPosition;
            localPos.z = -5;
            generalDetail.transform.localPosition = localPos;
            generalDetail.SetData(vm.general);
            FoldGeneral();
        }
        else
        {
            // The field is null when there is no general, so FoldGeneral must only be called after
            // a general block was created.
            generalDetail = null;
        }

        if (vm.dragon != null)
        {
            var dragonDetail = Create<ReportDragonDetail>(pfbReportDragon.gameObject);
            var localPos = dragonDetail.transform.localPosition;
            localPos.z = -5;
            dragonDetail.transform.localPosition = localPos;
            dragonDetail.SetData(vm.dragon);
        }

        if (vm.units != null)
        {
            Add(tbTroops.gameObject, false);
            _goTroopTitle.SetData(DI18n.T("common.troops"), string.Empty, DI18n.T("common.injured"), DI18n.T("common.survived"), DI18n.T("common.fought"));
            tbTroops.Add(_goTroopTitle.gameObject,false);
            // The template is active only while rows are cloned from it and is hidden afterwards,
            // so only the clones show.
            _goTroopTemplate.gameObject.SetActive(true);
            foreach (var unit in vm.units)
            {
                var unitGo = tbTroops.Create<ReportTroopDetail>(_goTroopTemplate.gameObject);
                // Values are read by index: [3] is the level, shown as "lv N" only when above 0;
                // [1] goes under the survived heading and [0] under the fought heading. The
                // injured column stays empty.
                unitGo.SetData(DI18n.T("troops."+unit.Key+".name"), unit.Value[3] > 0 ? "lv "+unit.Value[3] : string.Empty, string.Empty, unit.Value[1] + string.Empty, unit.Value[0] + string.Empty);
                // A fifth value, when present, is passed on as extra info.
                if(unit.Value.Length >= 5)
                {
                    unitGo.SetAdvInfo(unit.Value[4]);
                }
            }
            _goTroopTemplate.gameObject.SetActive(false);
        }
        else
        {
            _goTroopTemplate.gameObject.SetActive(false);
        }
        
        Add(goBottomBar, false);
        Refresh();
    }
	
	public void FoldGeneral()
	{
		generalDetail.SetFold(false);
	}
	
	public void Fold()
	{
		// In the callback given to SetFold, the button graphic's y scale is made negative when the
		// table is folded and positive when it is open, which flips it.
		tbTroops.SetFold(!tbTroops.fold, delegate{
			var localScale = btnFold.tweenTarget.transform.localScale;
			localScale.y = Mathf.Abs(localScale.y) * (tbTroops.fold ? -1 : 1);
			btnFold.tweenTarget.transform.localScale = localScale;
		});
	}
	
	public override void Refresh()
	{
		base.Refresh();
		
		var localScale = sprBg.transform.localScale;
		// The background height is the total height of all blocks plus the background's own y
		// offset. Example: a total of 300 with y at -20 gives a y scale of 280.
		localScale.y = TotalHeight() + sprBg.transform.localPosition.y;
		sprBg.transform.localScale = localScale;
	}
}

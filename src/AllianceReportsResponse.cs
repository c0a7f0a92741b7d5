/*
 * Models paged alliance reports: a list of report items with a total count and the current page.
 * The result can also carry a single report item and its battle details.
 */
using System.Collections.Generic;
using PrivetorUtilities;

public class AllianceReportsResponse : BaseVO
{
	public AllianceReportsResponse.AllianceReportResult result;
	/// <summary>
	/// A reports field exists both here and inside the result, so readers must check which one is
	/// filled.
	/// </summary>
	public AllianceReportsResponse.AllianceReport reports;
	
	public class AllianceReportResult
	{
		public AllianceReportsResponse.AllianceReport reports;
		public AllianceReportsResponse.ReportItem alliance_report;
		public BattleReportVO details;
	}
	public class AllianceReport
	{
		public List<AllianceReportsResponse.ReportItem> list;
		public int count;
		public int current_page;
	}

	public class ReportItem
	{
		public int id;
		public string from_name;
		public string to_name;
		public string message;
		public int category;
		public string created_at;
		public string type;
		public int report_id;
		public int result;
	}
}

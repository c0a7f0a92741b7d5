/*
 * Report subtype adding string-keyed integer arrays of dead units.
 */
using System.Collections.Generic;

public class AvASummaryReportVO : BaseReportVO
{
	public Dictionary<string, int[]> dead_units;
}

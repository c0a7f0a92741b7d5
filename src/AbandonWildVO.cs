/*
 * Response body whose nested result holds one city's CityDetail.
 */
using PureMVC.Patterns;
using UnityEngine;
using PrivetorUtilities;

public class AbandonWildVO : BaseVO
{
	public AbandonResult result;

	public class AbandonResult
	{
		public CityDetail city;
	}
}

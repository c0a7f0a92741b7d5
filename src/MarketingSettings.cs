/**
 * Constants for our various marketing services
 */
public class MarketingSettings
{
	#region ChartBoost
	/// <summary>
	/// Being const, each value is copied at compile time into every assembly that reads it, so an
	/// edit takes effect only once those assemblies are rebuilt.
	/// </summary>
	public const string CHARTBOOST_APPID = "YOUR_CHARTBOOST_APP_ID";
	public const string CHARTBOOST_APPSIGNATURE = "YOUR_CHARTBOOST_APP_SIGNATURE";
	public const string CHARTBOOST_APPID_ANDROID = "YOUR_CHARTBOOST_APP_ID_ANDROID";
	public const string CHARTBOOST_APPSIGNATURE_ANDROID = "YOUR_CHARTBOOST_APP_SIGNATURE_ANDROID";
	#endregion
	#region MobileAppTracker
	public const string MAT_ADVERTISERID = "YOUR_MAT_ADVERTISER_ID";
	public const string MAT_ADVERTISERKEY = "YOUR_MAT_ADVERTISER_KEY";
	public const string MAT_SITEID_IOS = "YOUR_MAT_SITE_ID_IOS";
	#endregion
	
	#region FACEBOOK
	/// <summary>
	/// The same const rule applies to this pair.
	/// </summary>
	public const string FACEBOOK_APPID = "YOUR_FACEBOOK_APP_ID";
	public const string FACEBOOK_SECRET = "YOUR_FACEBOOK_SECRET";
	#endregion
}

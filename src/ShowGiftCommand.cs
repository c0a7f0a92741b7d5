/*
 * Shows a maker-specific install-complete confirmation when the manifest enables it, checking
 * Samsung and Sony separately and sending showConfirmation with localized text for each match.
 */
using UnityEngine;
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class ShowGiftCommand : SimpleCommand
{
	public ShowGiftCommand() : base()
	{
	}
	
	public override void Execute( INotification notification )
	{
		base.Execute (notification);
		
		// Stays null unless a flag is on; the Sony check reuses a value the Samsung check already
		// fetched.
		string androidPhoneType = null;
		
		if(ManifestProxy.manifestVO.open_samsung_gift){
			androidPhoneType = NativeCaller.GetFacturer ().ToLower ();
			Debuger.Log("----ShowGiftCommand androidPhoneType: " + androidPhoneType);			
			// A case-insensitive substring match, so any maker string containing samsung counts.
			if(androidPhoneType.IndexOf("samsung", System.StringComparison.OrdinalIgnoreCase) >= 0){
				ConfirmationVO confirmationVo = new ConfirmationVO(PrivetorUtilities.DI18n.T("ingame.install-complete.samsung-body"), PrivetorUtilities.DI18n.T("ingame.install-complete.samsung-title"), false, ConfirmationVO.CONFIRM_BIT, PrivetorUtilities.DI18n.T("common.ok"), null, null, false, true, string.Empty, null, string.Empty);
				
				SendNotification("showConfirmation", confirmationVo);
			}
		}
		
		// This is not an else: with both flags on, a maker string containing both words would send
		// two confirmations.
		if(ManifestProxy.manifestVO.open_sony_gift){
			// Fetched again if the earlier fetch returned an empty string.
			if(string.IsNullOrEmpty(androidPhoneType)){
				androidPhoneType = NativeCaller.GetFacturer ().ToLower();
			}
			Debuger.Log("----ShowGiftCommand androidPhoneType: " + androidPhoneType);		
			if(androidPhoneType.IndexOf("sony", System.StringComparison.OrdinalIgnoreCase) >= 0){
				ConfirmationVO confirmationVo = new ConfirmationVO(PrivetorUtilities.DI18n.T("ingame.install-complete.sony-body"), PrivetorUtilities.DI18n.T("ingame.install-complete.sony-title"), false, ConfirmationVO.CONFIRM_BIT, PrivetorUtilities.DI18n.T("common.ok"), null, null, false, true, string.Empty, null, string.Empty);
				
				SendNotification("showConfirmation", confirmationVo);
			}
		}
	}
}

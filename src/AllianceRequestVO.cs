/*
 * Describes an alliance help request and builds its localized display text.
 * AllianceRequestMemberVO holds a member's details as strings that start empty rather than null.
 * NeedMessage picks a translation key for the sub-type based on the request type. It then returns
 * a thank-you message or a need message, depending on whether donations have reached the requested
 * quantity.
 */
using System;
using System.Collections.Generic;

public class AllianceRequestMemberVO
{
	public string name = string.Empty;
	public string style = string.Empty;
	public string online = string.Empty;
	public string distance = string.Empty;
	public string cities = string.Empty;
	public string comment = string.Empty;
}

public class AllianceRequestVO
{
	public int id;
	public int created_at;
	public int end_at;
	public int alliance_id;
	public int player_id;
	public string player_name;
	public int x;
	public int y;
	public int request_type;
	public string sub_type;
	public int quantity;
	public int donated_quantity;
	public string message;
	public bool isOwnRequest;
	public bool isExpired = false;
	public string arena_title;

	public string NeedMessage {
		get {
			string result;
			// Equal counts count as fulfilled: with a quantity of 10 and 10 donated, the thanks
			// message is shown.
			bool isThanks = donated_quantity >= quantity;
			Dictionary<string, object> dictionary = null;
			dictionary = new Dictionary<string, object> ();
			// Type 1 uses the key common.<sub_type> and every other type uses
			// troops.<sub_type>.name. In both cases sub_type is lowercased, so it must not be
			// null.
			if (request_type == 1) {
				dictionary ["sub_type"] = PrivetorUtilities.DI18n.T ("common." + sub_type.ToLower ());
			} else {
				dictionary ["sub_type"] = PrivetorUtilities.DI18n.T ("troops." + sub_type.ToLower () + ".name");
			}
			if (isThanks) {
				result = PrivetorUtilities.DI18n.T("dialogs.request.thanksdonate", dictionary);
			} else {
				// Only the need message gets the quantity placeholder.
				dictionary ["quantity"] = quantity.ToString ();
				result = PrivetorUtilities.DI18n.T("dialogs.request.needdonate", dictionary);
			}
			return result;
		}
	}
}

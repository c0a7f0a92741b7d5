/*
 * Reads one realm-grouping row into an integer group and a list of realm ids.
 * GetAllianceSigninRealm then copies both into an AllianceSigninRealm.
 */
using System;
using KBN.DataTable;

public class CSV_ALLIANCE_SIGNIN_REALM : IDataItemParseHelper, IDataItem
{
    public int group;
    public string[] realm_ids;

    public void LoadFromText(string text, char splitChar)
    {
        int index = 0;
        string[] csvArr = text.Split(splitChar);

        // Unlike the other rows, an empty group column is not turned into 0, so int.Parse throws
        // on it.
        this.group = int.Parse(csvArr[index++]);
        // An empty column still gives a one-element array holding an empty string, not an empty
        // array.
        this.realm_ids = csvArr[index++].Split('|');
    }

    public AllianceSigninRealm GetAllianceSigninRealm()
    {
        AllianceSigninRealm signinRealm = new AllianceSigninRealm();
        signinRealm.type = group;
        // The result shares this array object, so changing one changes the other.
        signinRealm.realms = realm_ids;
        return signinRealm;
    }
}

/*
 * Reads one donation row (item name, amount, token reward, image) and maps it into the
 * AllianceBaseDonation type used by the manifest response. Empty numeric cells become 0.
 */
using System;
using KBN.DataTable;

public class CSV_Alliancebase_donate : IDataItemParseHelper,IDataItem {
    public string item; // 捐赠物名称
    public int amount; // 数量
    public int token; // 捐赠代币
    public string image;

    public void LoadFromText(string text, char splitChar)
    {
        int index = 0;
        string[] csvArr = text.Split(splitChar);
        this.item = csvArr[index];
        index++;
        this.amount = int.Parse(csvArr[index] == string.Empty ? "0" : csvArr[index]);
        index++;
        this.token = int.Parse(csvArr[index] == string.Empty ? "0" : csvArr[index]);
        index++;
        // The image name is kept as raw text. It is the fourth column, and a row with only three
        // columns throws IndexOutOfRangeException.
        this.image = csvArr[index];
    }

    /// <summary>
    /// Renames fields on the way out: item becomes name and token becomes tokens. Each call returns
    /// a new object.
    /// </summary>
    public AllianceBaseManifestResponse.AllianceBaseDonation GetDonation()
    {

        return new AllianceBaseManifestResponse.AllianceBaseDonation()
        {
            name = this.item,
            amount = this.amount,
            tokens = this.token,
            image = this.image
        };
    }
}

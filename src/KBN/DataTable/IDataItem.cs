namespace KBN.DataTable
{
    /// <summary>
    /// One row of a data table: it reads its fields from the row's text, cut by splitChar.
    /// </summary>
    public interface IDataItem
    {
        void LoadFromText(string text, char splitChar);
    }
}

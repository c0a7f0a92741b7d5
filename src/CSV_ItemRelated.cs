/// <summary>
/// Holds one row of a table, an item key plus the items related to it, parsed from one delimited
/// text line.
/// </summary>
public class CSV_ItemRelated : KBN.DataTable.IDataItem {
  //---------------------------------------------------------------
  // Members

  public string item;



  public string [] relatedItems;

	//---------------------------------------------------------------
	// Constructors/Destructors

	public	CSV_ItemRelated () {
	}

	//---------------------------------------------------------------
	// Public methods

	public	void		LoadFromText	(string text, char splitChar) {
		// For "A,B|C" split on ',', item is "A" and relatedItems is ["B","C"]. Extra fields are
		// ignored, and fewer than two fields throw.
		string [] a = text.Split(splitChar);
		int i = 0;


		item = a[i++];

		// 関連アイテムを取得
		relatedItems = a[i++].Split('|');
	}
}

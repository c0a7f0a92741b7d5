/*
 * Loads four shared tables from CSV files once and keeps them in static fields. ReadDataTables
 * starts a read only for each table that is still null. The success callback runs when the count
 * of loaded tables reaches four.
 */
using System;

public class TroopAdvDataTables {
	// テーブル定義
	public static	KBN.DataTable.DataTable	AdvTroopTables	= null;
	public static	KBN.DataTable.DataTable	AdvItemTables	= null;
  public static	KBN.DataTable.DataTable	AdvItemQtyTables	= null;


	private static	bool	IsLoaded	() {
		return 
		(AdvTroopTables != null) &&
		(AdvItemTables != null)&& 
		(AdvItemQtyTables != null)&& 
		(CSVReader.DT_ItemRelatedTables != null) 
		;
	}

	/// <summary>
	/// 読込メソッド
	/// </summary>
	public static	void		ReadDataTables	(string gdsPostfix, Action sucCallBack, Action failCallBack) {
		
		// When all four tables are already set, the success callback runs at once and nothing is
		// read.
		if (IsLoaded()) {
			if (sucCallBack != null) {
				sucCallBack();
			}
			return;
		}

		// Tables already present are counted first, so if two are set, two more reads bring the
		// count to 4.
		int loadedTotal = 0;
		if (AdvTroopTables != null) {
			loadedTotal++;
		}
        if (AdvItemTables != null) {
			loadedTotal++;
		}
		if (AdvItemQtyTables != null) {
			loadedTotal++;
		}

		if (CSVReader.DT_ItemRelatedTables != null) {
			loadedTotal++;
		}
		
		const int maxTables = 4; // 現在のテーブル総数
		// 読込一区切りのアクションを生成
		Action _action = () => {
			loadedTotal++;
			// The callback needs equality with 4, so it runs once; if a read never calls back, it
			// never runs.
			if (loadedTotal == maxTables) {
                // 全て読み込み終わったら次処理へ
                if (sucCallBack != null) {
					sucCallBack();
				}
			}
		};

		// AdvTroopテーブルの読込
		if (AdvTroopTables == null) {
		// The read callbacks share the loadedTotal variable captured by the closure.
		CSVReader.ReadCSV<Adv_Troop>("adv_troop", gdsPostfix, (t) => {
			AdvTroopTables = t;
			_action();
     }, failCallBack, true, new int[] { 0 });
		}

     // AdvItemテーブルの読込
     if (AdvItemTables == null) {
     CSVReader.ReadCSV<Adv_Item>("adv_item",gdsPostfix, (t) => {
       AdvItemTables = t;
       _action();
     }, failCallBack, true, new int[] { 0, 1 });
     }

     if (AdvItemQtyTables == null) {
     CSVReader.ReadCSV<Adv_ItemQty>("adv_item_qty",gdsPostfix, (t) => {
       AdvItemQtyTables= t;
       _action();
     }, failCallBack, true, new int[] { 0, 1 });
     }

     if (CSVReader.DT_ItemRelatedTables == null) {
		    CSVReader.ReadCSV<CSV_ItemRelated>("item_related", gdsPostfix, (t) => {
		        CSVReader.DT_ItemRelatedTables = t;
		        _action();
		    }, failCallBack, true, new int[] { 0 });
     }      
    }		

	/// <summary>
	/// 解放メソッド
	/// </summary>
	public	static	void		Clear	() {
		// CSVReader.DT_ItemRelatedTables is not cleared, so the next load reads three tables and
		// counts the fourth as loaded.
		AdvTroopTables	= null;
    AdvItemTables = null;
    AdvItemQtyTables = null;
  }
}

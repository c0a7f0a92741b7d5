/*
 * Reads one alliance-base hospital row of five columns: the level, a fractional resource rate, the
 * treatment capacity, the queue count and the altar stone exchange quantity. Each empty cell
 * becomes zero.
 */
using KBN.DataTable;
using System;

public class CSV_AllianceBase_HospitalBonus : IDataItemParseHelper, IDataItem {
    public int level; // 医院等级
    public float resource_rate; // 伤兵资源效率(0-1)
    public int capacity; // 受伤兵治疗速度(每10秒)
    public int queue; // 受伤兵队列数量
    public int altar_stone_exchange_qty; // 祭坛资源兑换数量
	public void LoadFromText(string text, char splitChar){
		int index = 0;
		string[] csvArr = text.Split(splitChar);
		this.level = int.Parse(csvArr[index] == string.Empty ? "0" : csvArr[index] );
		index++;
		// This is the only non-integer column, so it goes through float.Parse. An empty cell gives
		// 0f.
		this.resource_rate = float.Parse(csvArr[index] == string.Empty ? "0" : csvArr[index] );
		index++;
		this.capacity = int.Parse(csvArr[index] == string.Empty ? "0" : csvArr[index] );
		index++;
		this.queue = int.Parse(csvArr[index] == string.Empty ? "0" : csvArr[index] );
		index++;

		// This is the last column, read without advancing the index. Any extra columns after it
		// are ignored.
		this.altar_stone_exchange_qty = int.Parse(csvArr[index] == string.Empty ? "0" : csvArr[index] );
	}
}

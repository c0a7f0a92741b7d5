/*
 * Parses one delimited text row into a food item's id, level range, experience, name and buyable
 * flag. It also expands a packed column of time-price pairs into a lookup and a sorted list of
 * times.
 */
using UnityEngine;
using KBN.DataTable;
using System.Collections.Generic;

public class DragonFoodTemplateVO : IDataItem
{

	public int id;
	public int min_level;
	public int max_level;
	public int exp;
	public List<int> times;
	public Dictionary<int, int> times_price;
	public string name;
	public bool buyable;

	public static int ObjCount = 0;

	public void LoadFromText(string text, char splitChar)
	{
		int count = 0;
		times_price = new Dictionary<int, int>();
		times = new List<int>();

		string[] words = text.Split(splitChar);
		id = int.Parse(words[count++]);
		min_level = int.Parse(words[count++]);
		max_level = int.Parse(words[count++]);
		exp = int.Parse(words[count++]);
		string str_times_price = words[count++];
		name = words[count++];
		buyable = bool.Parse(words[count++]);
		// The packed column holds pairs joined by ':', each written as time-price. For example,
		// "5-40:1-10" gives times_price {5:40, 1:10} and, after sorting, times [1, 5]. A repeated
		// time makes Dictionary.Add throw.
		string[] timesArray = str_times_price.Split(':');
		for(int i=0; i<timesArray.Length; ++i){
			string[] times_pricesArry = timesArray[i].Split('-');
			int time = System.Convert.ToInt32(times_pricesArry[0]);
			int price = System.Convert.ToInt32(times_pricesArry[1]);
			times_price.Add(time, price);
			times.Add(time);
		}
		times.Sort();
		// This static counter is shared by every instance, so it counts all rows parsed so far
		// rather than anything about this object.
		ObjCount ++;
	}
}

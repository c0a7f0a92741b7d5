/*
 * Reads one festival row from delimited text into name, start and end strings.
 */
using System;
using UnityEngine;
using KBN.DataTable;

public class CSV_NewFestival : IDataItem
{
	public string name ;
	public string start ;
	public string end ;
	

	public void LoadFromText (string text, char splitChar)
	{
		int startNum = 0;
		// Fields are taken by position as name, start, end; any extra fields are ignored, and
		// fewer than three throws IndexOutOfRangeException.
		string[] entry = text.Split (splitChar);
		name = entry [startNum++];
		start = entry [startNum++];
		end = entry [startNum++];
	}
}

/*
 * Parses one behavior row from a delimited text line into public fields, reading columns strictly
 * in declaration order through a running index, so adding or moving a column means moving the
 * matching read. Columns that hold several values are split again on ';' into lists, and the three
 * position columns are parsed side by side into X, Y and Z lists.
 */
using UnityEngine;
using System.Collections.Generic;


public class BehaviorVO :  KBN.DataTable.IDataItem
{
	public int ID;
	public string anikey;//播放的动作动画
	public int aniplaytimes;// 动作播放的次数
	public List<string> effkey;//播放的特效
	public string playtype;//播放的类型，单对单，一对多
	public List<string> dummypoint = null;//对手的dummy点
	public List<float> positionX = null;
	public List<float> positionY = null;
	public List<float> positionZ = null;
	public float spacetime;//每个特效播放的时间间隔
	public List<int> effplaytimes;//每个特效播放的次数
	public string sfsound;//需要播放的声音
	public string sdkey;// 需要播放的震动
	public int sdplaytimes;// 需要播放振动的次数

	public BehaviorVO()
	{
	}

	/// <summary>
	/// A copy of the row, whose fields can be changed without changing the table's row.
	/// </summary>
	public BehaviorVO Clone()
	{
		// MemberwiseClone is shallow: reassigning a field on the copy leaves the row alone, but
		// the lists are the same objects, so editing their contents changes the row too.
		return (BehaviorVO)MemberwiseClone();
	}
	
	public void LoadFromText(string text, char splitChar)
	{
		int index = 0;
		
		string[] tmpStr = text.Split(splitChar);
		
		ID = int.Parse(tmpStr[index++]);
		anikey = tmpStr[index++];
		aniplaytimes = int.Parse(tmpStr[index++]);

	    effkey = new List<string>(tmpStr[index++].Split(';'));

	    playtype = tmpStr[index++];

	    dummypoint = new List<string>(tmpStr[index++].Split(';'));

        string[] tmpX = tmpStr[index++].Split(';');
        string[] tmpY = tmpStr[index++].Split(';');
        string[] tmpZ = tmpStr[index++].Split(';');
        positionX = new List<float>();
        positionY = new List<float>();
        positionZ = new List<float>();
        if (tmpX.Length != tmpY.Length || tmpX.Length != tmpZ.Length)
            Debuger.LogError("Error Position Data!");
        // The loop runs by the X count, e.g. "1;2;3" gives three points, each pairing with the Y
        // and Z entries at the same position.
        for (int i = 0; i < tmpX.Length; i++)
        {
            positionX.Add(float.Parse(tmpX[i]));
            positionY.Add(float.Parse(tmpY[i]));
            positionZ.Add(float.Parse(tmpZ[i]));
        }
		spacetime = float.Parse(tmpStr[index++]);

        string[] effplaytimesArray = tmpStr[index++].Split(';');
        effplaytimes = new List<int>();
        foreach (string i in effplaytimesArray)
        {
			effplaytimes.Add(int.Parse(i));
		}

		sfsound = tmpStr[index++];
		sdkey = tmpStr[index++];
		sdplaytimes = int.Parse(tmpStr[index++]);
	}
}

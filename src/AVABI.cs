/*
 * Sorts march ids into three lists by how long ago each march started, then sends the list sizes
 * as GATABI events. Check may run many times before one Clear, which sends the non-zero counts and
 * empties the lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AVABI
{
	List<int> marchDieFor10 = new List<int>();
	List<int> marchDieFor15 = new List<int>();
	List<int> marchDieFor20 = new List<int>();

	public AVABI() {
	}
	
	/// <summary>
	/// Start times are compared with realtimeSinceStartup, largest threshold first. For example, a
	/// start of 100 checked at 110 passes 107.5 but not 112.5, so it goes to marchDieFor15; ids
	/// under 2.5 s are skipped.
	/// </summary>
	public void Check(Dictionary<int, float> marches)
	{
		foreach (KeyValuePair<int, float> kp in marches) {
			int marchId = kp.Key;
			float marchStartTime = kp.Value;
			if (UnityEngine.Time.realtimeSinceStartup > marchStartTime + 12.5f) {
				if (!marchDieFor20.Contains(marchId)) {
					marchDieFor20.Add(marchId);
				}
			} else if (UnityEngine.Time.realtimeSinceStartup > marchStartTime + 7.5f) {
				if (!marchDieFor15.Contains(marchId)) {
					marchDieFor15.Add(marchId);
				}
			} else if (UnityEngine.Time.realtimeSinceStartup > marchStartTime + 2.5f) {
				if (!marchDieFor10.Contains(marchId)) {
					marchDieFor10.Add(marchId);
				}
			}
		}
	}
	public int March10Num {
		get {
			return marchDieFor10.Count;
		}
	}
	public int March15Num {
		get {
			return marchDieFor15.Count;
		}
	}
	public int March20Num {
		get {
			return marchDieFor20.Count;
		}
	}
	/// <summary>
	/// The event name ends in the count, for example ava_march_dead_20s_2.
	/// </summary>
	public void Clear()
	{
		if (March10Num > 0) {
			GATABI.SetEvent("ava_march_dead_10s_" + March10Num);
		}
		if (March15Num > 0) {
			GATABI.SetEvent("ava_march_dead_15s_" + March15Num);
		}
		if (March20Num > 0) {
			GATABI.SetEvent("ava_march_dead_20s_" + March20Num);
		}
		marchDieFor10.Clear();
		marchDieFor15.Clear();
		marchDieFor20.Clear();
	}
}

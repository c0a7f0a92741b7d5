/*
 * Marks points that link to each other. RandomNext picks uniformly among the distinct non-null
 * points in to and froms, plus the point itself.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class CharacterKeyPoint : MonoBehaviour {

	public CharacterKeyPoint[] to;
	
	[HideInInspector]
	public List<CharacterKeyPoint> froms = new List<CharacterKeyPoint>();

	// Use this for initialization
	void Start () {
	
	}
	
	public CharacterKeyPoint RandomNext(){
		List<CharacterKeyPoint> kps = new List<CharacterKeyPoint>();
		
		if (to != null)
		{
			foreach(var p in to){
				if (p != null && !kps.Contains(p))
					kps.Add(p);
			}
		}
		
		if (froms != null)
		{
			foreach(var p in froms){
				if (p != null && !kps.Contains(p))
					kps.Add(p);
			}
		}
		
		// Adding this point means an unlinked point returns itself, and a point with two
		// neighbours gives each choice a one-in-three chance.
		kps.Add(this);
		
		var rand = Random.Range(0, kps.Count);
		return kps[rand];
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

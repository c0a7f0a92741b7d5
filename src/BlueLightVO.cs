/*
 * Holds blue light progress: the rubies the player has, the rubies the current tier needs, and
 * that tier's level. Height is always 176.
 */
using UnityEngine;

public class BlueLightVO {
	public int playerRuby;
	public int currentTierRuby;
	public int currentTierLevel;

	public BlueLightVO(int playerRuby,int currentTierRuby,int curentTierLevel){
		this.playerRuby = playerRuby;
		this.currentTierRuby = currentTierRuby;
		this.currentTierLevel = curentTierLevel;
	}
	
	public float Height{get{return 176;}}
}

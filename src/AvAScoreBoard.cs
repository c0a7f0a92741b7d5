/*
 * Slides a scoreboard group in and out with iTween. It fills up to four ranking slots from the
 * alliance scores held by AvAProxy, highest score first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

public class AvAScoreBoard : MonoBehaviour {
	
	private bool openned = false;
	
	public GameObject m_1st;
	public GameObject m_2nd;
	public GameObject m_3rd;
	public GameObject m_4th;
	public GameObject group;

	public void Toggle()
	{
		Hashtable hash = new Hashtable();
		// The target is chosen before openned flips: a closed board moves down to y 4, and an open
		// one moves back up to y 400.
		hash.Add("position",new Vector3(-320f,openned?400:4,10f));
		hash.Add("islocal",true);
		hash.Add("time",1f);
		hash.Add("onstart","OnTweenStart");
		hash.Add("onstarttarget",this.gameObject);
		hash.Add("oncomplete","OnTweenComplete");
		hash.Add("oncompletetarget",this.gameObject);
		iTween.MoveTo(this.group,hash);
		openned = !openned;
		
		// Content is refreshed only when opening, at the start of the tween.
		if(!openned)
			return;
		
		UpdateContent();
	}
	
	/// <summary>
	/// Snaps straight to the closed position without a tween.
	/// </summary>
	public void ForceClose(){
		openned = false;
		group.transform.localPosition = new Vector3(-320f,400,10f);
	}
	
	public void UpdateContent(){
		if(!openned)
			return;
		
		AvAProxy proxy = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;
		
		int totalScore = proxy.TotalScoreOfThisRound;
		AvAProxy.AllianceScore[] scores = new AvAProxy.AllianceScore[proxy.CurrentScores.Count];
		proxy.CurrentScores.CopyTo(scores, 0);
		
		// Sorting the copied array leaves the order of the proxy's own collection unchanged.
		System.Array.Sort(scores, new ScoreComparer());
		
		if(scores!=null){
			GameObject[] boards = {m_1st, m_2nd,m_3rd,m_4th};
			int len = scores.Length;
			for(int i=0; i<4; i++)
			{
				if(i<len)
				{
					boards[i].gameObject.SetActive(true);
					boards[i].transform.FindChild("place").GetComponent<UILabel>().text = "No."+(i+1).ToString();
					boards[i].transform.FindChild("alliance").GetComponent<UILabel>().text = scores[i].allianceName;
					boards[i].transform.FindChild("FlagView").GetComponent<AllianceFlagViewForAva>().SetFlag(scores[i].flag);
					// Each bar shows the alliance's share of the round total, e.g. scores 30 and
					// 10 out of 40 give 0.75 and 0.25. A zero total shows empty bars, and unused
					// slots are hidden.
					boards[i].transform.FindChild("progress").GetComponent<UISlider>().sliderValue = totalScore==0 ? 0f : (float)scores[i].score/(float)totalScore;
					boards[i].transform.FindChild("score").GetComponent<UILabel>().text = scores[i].score.ToString();
					
				}else{
					boards[i].gameObject.SetActive(false);
				}	
			}
		}
		
		
	}
	
	private void OnTweenStart(){

	}
	
	private void OnTweenComplete(){
		
	}
	
	
	public class ScoreComparer : IComparer<AvAProxy.AllianceScore>{
		/// <summary>
		/// Orders higher scores first. Equal scores compare as 0, and Array.Sort is not stable, so
		/// tied alliances can appear in either order.
		/// </summary>
		public int Compare(AvAProxy.AllianceScore x, AvAProxy.AllianceScore y){
			if(x.score > y.score)
				return -1;
			else if(x.score < y.score)
				return 1;
			
			return 0;
		}
	}
}

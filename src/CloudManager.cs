/*
 * Animates a set of clouds, giving each a randomly chosen texture and a random start delay, and
 * rebuilds each cloud when its tween finishes. RebuildCloud gives the cloud a new alpha, texture
 * and size, then sets a flag. The next Update sees that flag and replays every disabled tween with
 * a fresh delay.
 */
using UnityEngine;
public class CloudManager : MonoBehaviour
{
	public Cloud[] cloudArray;
	private bool bResetTween=false;
	
	// Use this for initialization
	void Start ()
	{
		for(int i =0;i<cloudArray.Length;++i)
		{
			// Flooring a float in [1, 2.9999] yields only 1 or 2 (for example, 2.7 becomes 2).
			int randomIndex = Mathf.FloorToInt(Random.Range(1,2.9999f));
			// The callback captures this copy because the loop's i is shared across iterations,
			// and would hold cloudArray.Length when the load completes.
			int index = i;
			cloudArray[i].tween.eventReceiver = this.gameObject;
			cloudArray[i].tween.onFinished = RebuildCloud;
			cloudArray[i].tween.delay = Random.Range(0f,30f);
			AssetManager.Instance.LoadTexture("cloud_"+randomIndex,
				delegate(Texture2D tex){
				if(tex){
					cloudArray[index].texture = tex;
				}
			},
				cloudArray[i],
				"Scenes/Animation/cloud_"+randomIndex);
		}
	}

	// Update is called once per frame
	void Update () 
	{
		if(bResetTween){
			bResetTween = false;
			for(int i = 0;i<cloudArray.Length;++i){
				if(!cloudArray[i].tween.enabled){
					cloudArray[i].tween.Reset();
					cloudArray[i].tween.delay = Random.Range(0f,30f);
					cloudArray[i].tween.Play(true);
				}
			}
		}
	}
	
	void RebuildCloud(UITweener tween)
	{
		int randomIndex = Mathf.FloorToInt(Random.Range(1,2.9999f));
		
		Cloud cloud = tween.GetComponent<Cloud>();
		cloud.Alpha = Random.Range (0.5f, 1);
		
		// The restart is deferred to Update, which replays every tween disabled at that time, not
		// only this one.
		bResetTween = true;
		
		AssetManager.Instance.LoadTexture("cloud_"+randomIndex,
				delegate(Texture2D tex){
			if(tex){
					cloud.texture = tex;
					cloud.Size = Random.Range(300f, 600f);
					}
			},
			cloud,
			"Scenes/Animation/cloud_"+randomIndex);
	}
}

using System;
using System.Collections.Generic;
using UnityEngine;

public class AskQuestionItem : DListItem
{
	public static string TypeName = "AskQuestionItem";

	public override string Type{
		get{
			return TypeName;
		}
	}
	
	public void SetData(Dictionary<string, string> dic)
	{
		description.text = dic ["desc"];


		// fix collider height not match label height proble. (some caused by missing colider refresh after script function called in same frame)
		Vector2 size = description.relativeSize*description.transform.localScale.x;
		if(this.collider != null){
			BoxCollider box = this.collider as BoxCollider;
			// The collider is resized to the label's scaled height and is 640 wide, anchored at
			// the top.
			box.center = new Vector3(320, -size.y/2, 0);
			box.size = new Vector3(640, size.y, 1);
		}

	}
}

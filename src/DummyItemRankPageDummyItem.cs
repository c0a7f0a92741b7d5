using UnityEngine;

/// <summary>
/// One dummy item of the event on the ranking page: its name and the points it is worth. An empty
/// slot shows nothing.
/// </summary>
public class DummyItemRankPageDummyItem : MonoBehaviour
{
	public UILabel lblDesc;
	public UILabel lblPoints;
	public GameObject content;

	public bool IsEmpty
	{
		get { return !content.activeSelf; }
		set { content.SetActive(!value); }
	}

	public void SetData(int points, string desc)
	{
		lblDesc.text = desc;
		lblPoints.text = points.ToString();
	}
}

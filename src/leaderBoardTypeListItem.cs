/*
 * One category row. It stores its type key and reports the type and the title text when clicked.
 */
using UnityEngine;
using PrivetorUtilities;

public class LeaderBoardTypeListItem : MonoBehaviour
{
	public UILabel title;
	public UILabel description;
	public string type;
	public LoadTexture image;
	public UISprite arrow;
	
	public delegate void	ClickItemHandler(	string	type, string title);
	public ClickItemHandler clickItemHandler;
		
	void Awake()
	{
		arrow.gameObject.SetActive(false);
	}
	
	public void ClickItem( )
	{
		clickItemHandler(type, title.text);
	}
	
	/// <summary>
	/// Centres the stacked title and description around y = -64. With a combined height of 40, the
	/// title goes to -(64 - 20) = -44 and the description sits directly below it, at the title's x.
	/// </summary>
	public void TextAlignCenter()
	{
		float height = title.relativeSize.y * title.transform.localScale.y
					+ description.relativeSize.y * description.transform.localScale.y;
		title.transform.localPosition =
			new Vector3(title.transform.localPosition.x,
						-(64f - height/2),
						title.transform.localPosition.z);
		description.transform.localPosition =
			new Vector3(title.transform.localPosition.x,
						title.transform.localPosition.y - title.relativeSize.y * title.transform.localScale.y,
						description.transform.localPosition.z);
	}
}

/*
 * Shows a skill's detail. The first SetUIData call creates a single AskQuestionItem in the scroll
 * list, and later calls reuse it. Each call passes the description through the item, resizes its
 * box collider to the rendered text and refreshes the list bounds.
 */
using UnityEngine;
using System.Collections.Generic;

public class DragonBattleSkillItemDetail : MonoBehaviour{
    public AskQuestionItem itemPrefab;
    public UILabel skillDesc;
    public LoadTexture icon;
    public UILabel skillTitle;
    public DScrollList list;
    private AskQuestionItem item;
	public void SetUIData(string desc,string iconName,string title){
        if(item == null) {
            item = Instantiate(itemPrefab) as AskQuestionItem;
            list.AddItem(item.gameObject);
        }
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("desc",desc);
        item.SetData(data);
        // The text height comes from the label's relative size scaled by its x scale. The collider
        // spans a width of 218 centred at 109 and hangs downward by half that height.
        Vector2 vector2 = item.description.relativeSize * item.description.transform.localScale.x;
        if(item.collider != null) {//设置碰撞体的大小
            BoxCollider boxCollider = item.collider as BoxCollider;
            boxCollider.center = new Vector3(109, -vector2.y / 2, -1);
            boxCollider.size = new Vector3(218, vector2.y, 1);
        }
        list.UpdateBounds();

        // The separate description label is cleared here, and the title is set.
        skillDesc.text = string.Empty;
        skillTitle.text = title;
	}
}

/*
 * Rebuilds a two-section scrolling reward list, personal rows then realm rows, from a FivePointVo.
 * Both UpdateDetails calls share the startY cursor, and posY keeps where the personal section
 * ended, so the realm background starts there and is sized to its own rows. Both reset to zero for
 * the next rebuild.
 */
using UnityEngine;
using System.Collections.Generic;

public class FiveRewardPanel:MonoBehaviour {
	public FiveRewardDetail itemTemplate;
	public ScrollView scrollView;
	public UISprite IndividualRewards;
	public UISprite RealmRewards;
	float startY;
	float posY;
	List<FiveRewardDetail> createdItems=new List<FiveRewardDetail>();
	Vector3? realmBasePos;

	public FiveRewardPanel ()
	{
	}

	public void UpdateContent(FivePointVo vo){
		for (int i = 0; i < createdItems.Count; i++) {
			if(createdItems[i]!=null){
				// Unparented first because Destroy only takes effect at the end of the frame;
				// detached rows stay out of the bounds the scroll view recomputes during this
				// rebuild.
				createdItems[i].transform.parent=null;
				Object.Destroy(createdItems[i].gameObject);
			}
		}
		createdItems.Clear();
		UpdateDetails(vo.player_prize_datas,vo.player_score);
		UpdateDetails(vo.realm_prize_datas,0,true);
		startY=-0;
		posY=-0;
	}

	private void UpdateDetails(List<PrizeItem> vo,long player_score,bool isRealm=false){
		startY += -20;
		for (int j = 0; j < vo.Count; j++) {
			FiveRewardDetail item = Object.Instantiate(itemTemplate) as FiveRewardDetail;
			createdItems.Add(item);
			// Only the first row of a section shows the section title.
			item.lbltargetTitle.gameObject.SetActive(j==0);

			if(isRealm){
				item.lbltargetTitle.text=PrivetorUtilities.DI18n.T("pointevent.realmreward.title");
				item.banner.gameObject.SetActive(false);
				item.Point.gameObject.SetActive(false);
				RealmRewards.gameObject.SetActive(true);
			}else{
				IndividualRewards.gameObject.SetActive(true);
				item.lbltargetTitle.text=PrivetorUtilities.DI18n.T("pointevent.personreward.title");
				item.banner.gameObject.SetActive(true);
				item.Point.gameObject.SetActive(true);
				// Green corner once the player's score reaches the row's threshold, red otherwise;
				// long.Parse throws on non-numeric text.
				if(long.Parse(vo[j].score)<=player_score){
					item.banner.spriteName="greenCorner";
					item.Point.text=PrivetorUtilities.DI18n.T("pointevent.claimed.tips");
				}else{
					item.banner.spriteName="redCorner";
					item.Point.text=PrivetorUtilities.DI18n.T("pointevent.morepoint.tips");
				}
			}
			item.lblRankTitle.text=PrivetorUtilities.DI18n.T("pointevent.needpoint.common")+":"+PrivetorUtilities.Utils.FormattedNumber(long.Parse(vo[j].score));
			item.UpdateContent(vo[j].reward);

			// Reparenting keeps world scale, so the template's local scale is restored afterwards.
			Vector3 scale=item.transform.localScale;
			item.transform.parent = scrollView.dragPanel.transform;
			item.transform.localScale=scale;
			
			item.transform.localPosition = new Vector3(0,startY,0);
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(item.transform);
			// The cursor drops by the row's lowest point plus 15 and rises 50 between rows: startY
			// -20 with min.y -120 gives -105, or -155 after the last row.
			if(j==vo.Count-1){
				startY += b.min.y-15;
			}else{
				startY += b.min.y-15+50;
			}

		}

		if(isRealm){
			// The editor-placed position is cached once, so repeated rebuilds offset from it
			// rather than piling up.
			if(realmBasePos==null){
				realmBasePos=RealmRewards.transform.localPosition;
			}
			Vector3 local=realmBasePos.Value;
			RealmRewards.transform.localPosition=new Vector3(local.x,(local.y+posY),local.z);

			SetScaleY(RealmRewards.transform,Mathf.Abs(startY-posY));
		}else{
			SetScaleY(IndividualRewards.transform,Mathf.Abs(startY));
		}
		posY=startY;
		scrollView.UpdateBounds();
	}

	private void SetScaleY(Transform t,float y){
		Vector3 scale=t.localScale;
		scale.y=y;
		t.localScale=scale;
	}
	
}

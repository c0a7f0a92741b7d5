/*
 * Drives the top status bar. It fills the resource and population labels from a ResourcesVO, lays
 * out the bar's pieces from right to left for a given screen width, and every three seconds
 * alternates a power/level value passed through ChangePowerShowHandler. Layout puts the buy button
 * at the right edge and an optional SODA button to its left. It shrinks the player-info block when
 * the space left for resources would fall under MIN_RESOURCE_WIDTH, then hands the remaining width
 * to LayoutResource, which arranges six resource labels in a 3-by-2 grid. FixedUpdate reruns
 * Layout whenever SODAImpl reports a change in the SODA button's visibility.
 */
using UnityEngine;

public class ChromeHeader : MonoBehaviour
{
	/// <summary>
	/// Smallest width the resource area may get. Layout shrinks the player-info block to keep it,
	/// and LayoutResource uses it as the baseline for its left margin.
	/// </summary>
	public const float MIN_RESOURCE_WIDTH = 290f;
	
	public UILabel level;
	public UILabel food;
	public UILabel wood;
	public UILabel stone;
	public UILabel steel;
	public UILabel gold;
	public UILabel pop;
	public UILabel power;
	public UILabel powerValue;
	public UILabel powerValueExp;
	
	public GameObject expGroup;
	public GameObject powerGroup;
	public UISprite powerBG;
	public UISprite powerIcon;
	
	public UILabel time;
	
	public BuyRubiesButton buyRubiesButton;
	public UISprite btnPlayerInfoBg;
	
	public GameObject btnSODA;
	public GameObject ResourcesContainer;
	public GameObject ResourcesButton;
	/// <summary>
	/// Width of the SODA button computed in Layout. It is kept as a field, so a later Layout that
	/// finds no sliced sprite reuses the last value.
	/// </summary>
	private float m_btnSODAWidth;
	
	public GameObject LevelUpChestAnimation;
	/// <summary>
	/// Value passed to ChangePowerShowHandler on the next tick, flipped after each call.
	/// </summary>
	private bool showPower = true;
	
	public System.Action<bool> ChangePowerShowHandler;
	
	public void Start()
	{
		this.InvokeRepeating("ChangePowerShow", 0.0f, 3.0f);
		
		// 更新初始化状态
		if(ChangePowerShowHandler != null)
		{
			// The first scheduled ChangePowerShow also passes true, because showPower is flipped
			// only after the handler runs.
			ChangePowerShowHandler(showPower);
		}
	}
	
	private void ChangePowerShow()
	{
		// With the feature flag off, nothing is sent or toggled, so showPower keeps its current
		// value.
		if (!ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.SEPARATE_POWER_FROM_PLAYER_LEVEL))
		{
			return;
		}

		if(ChangePowerShowHandler != null)
		{
			ChangePowerShowHandler(showPower);
		}

		showPower = !showPower;
	}
	
	public void RefreshResources(ResourcesVO res)
	{
		// A missing object leaves the labels as they were. The keys below are read directly, so
		// both dictionaries must hold every key used.
		if (res == null || res.resources == null || res.population == null)
		{
			return;
		}
		
		food.text = DOAMath.NumSimlify(res.resources["food"]);
		wood.text = DOAMath.NumSimlify(res.resources["wood"]);
		stone.text = DOAMath.NumSimlify(res.resources["stone"]);
		
		// The steel label shows the "ore" entry.
		steel.text = DOAMath.NumSimlify(res.resources["ore"]);
		gold.text = DOAMath.NumSimlify(res.resources["gold"]);
		long armed_forces = res.population["armed_forces"];
		long laborers = res.population["laborers"];
		// Idle population is the current count capped at the limit, minus soldiers and laborers.
		// Example: current 120, limit 100, armed_forces 30, laborers 20 gives 100 - 50 = 50.
		long currentPopulation = Mathf.Min(res.population["current"], res.population["limit"]) - (armed_forces + laborers);
		pop.text = DOAMath.NumSimlify(currentPopulation, true);
	}
	
	public void Layout(float width, float height)
	{
		// Widths here are taken from the sprites' localScale.x, which is how this code sizes them.
		float buyRubiesButtonWidth = 
			this.buyRubiesButton.GetComponent<UIImageButton>().target.gameObject.transform.localScale.x;
		float playerInfoBgWidth = this.btnPlayerInfoBg.gameObject.transform.localScale.x;
		
		// The buy button sits flush against the right edge, at x = width minus its width.
		this.buyRubiesButton.gameObject.transform.localPosition = new Vector3(width - buyRubiesButtonWidth, 0.0f, 0.0f);
		if (SODAImpl.Instance.bombVisual)
		{
			UISlicedSprite btnSodII = this.btnSODA.GetComponentInChildren<UISlicedSprite>();
			if(btnSodII != null)
			{
				// The effective width is the sprite's scale times the button's own scale.
				m_btnSODAWidth = btnSodII.gameObject.transform.localScale.x * btnSODA.transform.localScale.x;
				this.btnSODA.transform.localPosition = new Vector3(width - buyRubiesButtonWidth - m_btnSODAWidth, 0.0f, 0.0f);
				
				// Space left between the player-info block on the left and the two right-hand
				// buttons.
				float resourceWidth = width - playerInfoBgWidth - buyRubiesButtonWidth - m_btnSODAWidth;
				
				// Example: width 800, player info 300, buy 150, SODA 100 leaves 250, which is
				// below 290. Resources then get 290, and the player-info block is cut to 800 - 290
				// - 150 - 100 = 260, a factor of 260/300 ≈ 0.867.
				if (resourceWidth < MIN_RESOURCE_WIDTH)
				{
					resourceWidth = MIN_RESOURCE_WIDTH;
					float newXOfPlayerInfoBg = width - resourceWidth - buyRubiesButtonWidth - m_btnSODAWidth;
					float scaleToPlayerInfoBg = newXOfPlayerInfoBg / playerInfoBgWidth;
					// From here on playerInfoBgWidth holds the new width, which the LayoutResource
					// call below receives.
					playerInfoBgWidth = newXOfPlayerInfoBg;
					
					Transform playerInfoTran = this.btnPlayerInfoBg.gameObject.transform;
					playerInfoTran.localScale = new Vector3(
						playerInfoBgWidth,
						playerInfoTran.localScale.y,
						playerInfoTran.localScale.z);
					
					// The click area is inset 4 units from the background and centred on it,
					// extending right and down from the parent's origin.
					BoxCollider playerInfoBoxCollider = playerInfoTran.parent.gameObject.GetComponent<BoxCollider>();
					playerInfoBoxCollider.size = new Vector3(
						playerInfoBgWidth-4,
						playerInfoTran.localScale.y-4,
						0.0f);
					playerInfoBoxCollider.center = new Vector3(
						playerInfoBgWidth * 0.5f,
						-playerInfoTran.localScale.y * 0.5f,
						0.0f);
										
					// The children below are scaled and their x positions multiplied by the same
					// factor, so they keep their relative places inside the narrower block.
					Transform playerInfoBg = playerInfoTran.parent.FindChild("PlayerInfoBg");
					playerInfoBg.localScale = new Vector3(
						playerInfoBg.localScale.x * scaleToPlayerInfoBg,
						playerInfoBg.localScale.y,
						playerInfoBg.localScale.z);
					playerInfoBg.localPosition = new Vector3(
						playerInfoBg.localPosition.x * scaleToPlayerInfoBg,
						playerInfoBg.localPosition.y,
						playerInfoBg.localPosition.z);
					
					Transform light = playerInfoTran.parent.FindChild("Light");
					Transform light_icoHG = light.FindChild("icoHG");
					Vector3 light_icoHG_scale = light_icoHG.localScale;
					Vector3 light_icoHG_position = light_icoHG.localPosition;
					light.localScale = new Vector3(
						light.localScale.x * scaleToPlayerInfoBg,
						light.localScale.y * scaleToPlayerInfoBg,
						light.localScale.z);
					
					// The Light group is scaled on both axes. It is then offset by (1 - factor)
					// times the point (icoHG x plus half its width, icoHG y minus half its
					// height), and the x term is also multiplied by the factor.
					float lightX = (light_icoHG_scale.x * 0.5f + light_icoHG_position.x)
								 * (1.0f - scaleToPlayerInfoBg)
								 * scaleToPlayerInfoBg;
					float lightY = (-light_icoHG_scale.y * 0.5f + light_icoHG_position.y)
								 * (1.0f - scaleToPlayerInfoBg);
					light.localPosition = new Vector3(
						lightX,
						lightY,
						light.localPosition.z);
					
					Transform level = playerInfoTran.parent.FindChild("level");
					level.localScale = new Vector3(
						level.localScale.x * scaleToPlayerInfoBg,
						level.localScale.y * scaleToPlayerInfoBg,
						level.localScale.z);
					level.localPosition = new Vector3(
						level.localPosition.x * scaleToPlayerInfoBg,
						level.localPosition.y,
						level.localPosition.z);

					Transform powerValueTrans = this.powerValue.transform;
					powerValueTrans.localScale = new Vector3(
						powerValueTrans.localScale.x * scaleToPlayerInfoBg,
						powerValueTrans.localScale.y * scaleToPlayerInfoBg,
						powerValueTrans.localScale.z);
					powerValueTrans.localPosition = new Vector3(
						powerValueTrans.localPosition.x * scaleToPlayerInfoBg,
						powerValueTrans.localPosition.y,
						powerValueTrans.localPosition.z);

					Transform powerBGTrans = this.powerBG.transform;
					powerBGTrans.localScale = new Vector3(
						powerBGTrans.localScale.x * scaleToPlayerInfoBg,
						powerBGTrans.localScale.y,
						powerBGTrans.localScale.z);
					powerBGTrans.localPosition = new Vector3(
						powerBGTrans.localPosition.x * scaleToPlayerInfoBg,
						powerBGTrans.localPosition.y,
						powerBGTrans.localPosition.z);

					//PowerGroup image
					Transform powerGroupTans = playerInfoTran.parent.FindChild("powerGroup");
					// powerGroup is optional. Without it, only a log line is written and the rest
					// of the layout continues.
					if(powerGroupTans != null)
					{
						Transform powerTrans = powerGroupTans.FindChild("power");
						powerTrans.localScale = new Vector3(
							powerTrans.localScale.x * scaleToPlayerInfoBg,
							powerTrans.localScale.y * scaleToPlayerInfoBg,
							powerTrans.localScale.z);
						// Besides scaling, y is lowered by 20 * (1 - factor). With factor 0.867
						// that is about 2.7 units.
						powerTrans.localPosition = new Vector3(
							powerTrans.localPosition.x * scaleToPlayerInfoBg,
							powerTrans.localPosition.y - 20 * (1f - scaleToPlayerInfoBg), //参看level
							powerTrans.localPosition.z);
						
						Transform powerValueTrans2 = powerGroupTans.FindChild("powerValue");
						powerValueTrans2.localScale = new Vector3(
							powerValueTrans2.localScale.x * scaleToPlayerInfoBg,
							powerValueTrans2.localScale.y * scaleToPlayerInfoBg,
							powerValueTrans2.localScale.z);
						powerValueTrans2.localPosition = new Vector3(
							powerValueTrans2.localPosition.x * scaleToPlayerInfoBg,
							powerValueTrans2.localPosition.y - 20 * (1f - scaleToPlayerInfoBg),
							powerValueTrans2.localPosition.z);
					}
					else
					{
						Debuger.Log("------Layout there isn't existå powerGroup!");
					}
				}
			}
			
			// With the SODA button visible, the right-hand reserve includes its width. This call
			// also runs when no sliced sprite was found, and then uses the stored m_btnSODAWidth.
			LayoutResource(width, playerInfoBgWidth, buyRubiesButtonWidth + m_btnSODAWidth);
		}
		else
		{
			// Without the SODA button only the buy button is reserved, and the player-info block
			// is never shrunk.
			LayoutResource(width, playerInfoBgWidth, buyRubiesButtonWidth);
		}

		if(this.powerBG != null)
		{
            Logs.log("powerbg3:" + this.powerBG.transform.localScale.x, 3, LogData.LogSeverity.NORMAL, string.Empty);
		}
		
		
		Vector3 timeParentPos = this.time.gameObject.transform.parent.localPosition;
		// Centres the clock horizontally by moving its parent, keeping y and z.
		timeParentPos.x = width / 2.0f;
		this.time.gameObject.transform.parent.localPosition = timeParentPos;

		// The flag picks the visible group: the experience group when power is separated from
		// player level, otherwise the power group.
		if (ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.SEPARATE_POWER_FROM_PLAYER_LEVEL))
		{
			expGroup.SetActive(true);
			powerGroup.SetActive(false);
		}
		else
		{
			expGroup.SetActive(false);
			powerGroup.SetActive(true);
		}
	}
	
	private void LayoutResource (float width, float playerinfowidth, float buywidth)
	{
		UIImageButton btn = ResourcesButton.GetComponent<UIImageButton>();
		float padding = 1f;
		// Width for resources after a 1-unit gap on each side.
		float resourceWidth = width - playerinfowidth - buywidth - 2f*padding;
		float resourceHeight = btn.target.gameObject.transform.localScale.y;
		
		BoxCollider bc = ResourcesButton.GetComponent<BoxCollider>();
		// The collider is inset by 4 in width and 8 in height, centred on a button that extends
		// right and down from its origin.
		bc.size = new Vector3(resourceWidth - 4f, resourceHeight - 8f, 0f);
		bc.center = new Vector3(resourceWidth / 2f, -resourceHeight / 2f, 0f);
		btn.target.gameObject.transform.localScale = new Vector3(resourceWidth, resourceHeight, 0f);
		ResourcesButton.gameObject.transform.localPosition = new Vector3(playerinfowidth + padding, btn.target.gameObject.transform.localPosition.y, btn.target.gameObject.transform.localPosition.z);
		
		// The food label's grandparent holds all resource entries, so moving it shifts the whole
		// grid next to the player-info block.
		Transform requirementsTran = this.food.transform.parent.parent;
		requirementsTran.localPosition = new Vector3(playerinfowidth + padding, requirementsTran.localPosition.y, requirementsTran.localPosition.z);
		
		var bgWidthHeight = this.food.transform.parent.FindChild("bg").transform.localScale;
		float iconWidth = bgWidthHeight.x;
		float iconHeight = bgWidthHeight.y;
		
		float padImgAndText = 5.0f;
		// The left margin grows with the width beyond MIN_RESOURCE_WIDTH and is capped at 16.
		// Example: resourceWidth 288 gives testX 0 and firstX 7, while resourceWidth 318 gives
		// testX 9 and firstX 16.
		float testX = (resourceWidth + 2.0f * padding - ChromeHeader.MIN_RESOURCE_WIDTH) * 0.3f;
		float firstX = System.Math.Min(7f + testX, 16.0f);
		// Three equal columns fill the width between the two margins, and two rows share the
		// height minus 5, less the image-to-text padding. Example: resourceWidth 288 with firstX 7
		// gives xSpace = 274 / 3 ≈ 91.3.
		float xSpace = (resourceWidth - firstX * 2.0f) / 3f;
		float ySpace = (resourceHeight - 5f) * 0.5f - padImgAndText;
		// Icons are centred in their cells, so the first cell's offset is its margin plus half the
		// unused cell space.
		float firstXCenter = firstX + (xSpace - iconWidth) * 0.5f;
		float firstYCenter = padImgAndText + (ySpace - iconHeight) * 0.5f;
			
		UILabel[] resourceList = {this.food, this.wood, this.stone, this.steel, this.gold, this.pop};
		for (int i = 0; i < resourceList.Length; ++i)
		{
			Vector3 resourcesPos = resourceList[i].transform.parent.localPosition;
			// i % 3 picks the column and i / 3 the row, so food, wood and stone form the top row
			// and steel, gold and pop the bottom row, with y going negative downward.
			resourcesPos.x = firstXCenter + (i % 3) * xSpace;
			resourcesPos.y = -firstYCenter - (i / 3) * ySpace;
			resourceList[i].transform.parent.localPosition = resourcesPos;
		}
	}
	
	private void FixedUpdate() 
	{
		// Polled every fixed step, so the header reacts to SODA visibility changes without an
		// outside call.
		SodaButtonDisplayControl();
	}
	
	private void SodaButtonDisplayControl()
	{
		// Layout runs only on steps where a change is reported, and saveVisibilityChange is called
		// after the relayout in both branches.
		if (SODAImpl.Instance.isVisibleChanged())
		{
			if(SODAImpl.Instance.bombVisual)
			{	
				this.btnSODA.SetActive(true);
				this.Layout(Mainchrome.Size().x, Mainchrome.Size().y);
			}
			else if(!SODAImpl.Instance.bombVisual)
			{
				this.btnSODA.SetActive(false);
				this.Layout(Mainchrome.Size().x, Mainchrome.Size().y);
			}
			SODAImpl.Instance.saveVisibilityChange();
		}
	}
	
	public void SetChestIconAnimation(bool flag)
	{
		this.LevelUpChestAnimation.SetActive(flag);
	}
}

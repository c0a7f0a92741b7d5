/*
 * A food row that tells an upward drag, which feeds, apart from a sideways one, which scrolls the
 * list. It sends press-release, drag and drop events to handlers set by its owner. For a feed drag
 * it builds a translucent copy of itself and works out how many of the food to offer. Rows grey
 * out when locked or when the food cannot be eaten.
 */
using UnityEngine;
using System;

public class DragonFeedItem : ListItem {

	#region FTE Control
	public bool canDrag = true;
	#endregion
	
	#region Alpha Shader
	private const string alphaShader = "Unlit/Transparent Colored";
	private const string grayShader = "Unlit/Transparent Colored (Gray)";
	#endregion
	
	#region Item UI
	[AutoBind]
	public LoadTexture bg;
	[AutoBind]
	public LoadTexture foodIco;
	[AutoBind]
	public UILabel foodNum;
	[AutoBind]
	public UILabel lblName;
	
	#endregion
	
	public static string TypeName = "DragonFeedItem";
	
	public override string Type{
		get{
			return TypeName;
		}
	}
	
	public EventHandler<ListItem.ItemEventArgs> OnPressHandler;
	public EventHandler<ListItem.ItemEventArgs> OnDragHandler;
	public EventHandler<ListItem.ItemEventArgs> OnDropHandler;
	
	public bool mIsDragging;
	
	public DragonFeedItem proxyItem;
	
	public Transform mTrans;
	public Transform mParent;
	
	bool mSticky;
	
	public DragonFoodVO food;
	private float dragFactor = 0.75f;

	
	void Awake () {
		
		mTrans = transform;
	}
	
	void Start()
	{
		bg.spriteName = "one_0";
	}
	
	public void SetData(DragonFoodVO dragonFoodVO, bool isEnabled)
	{
		food = dragonFoodVO;
		foodIco.spriteName = food.Icon + "_ico";
		foodNum.text = "X" + food.DisplayNum.ToString();
		lblName.text = food.Name;
		foodIco.gameObject.SetActive(false);
		foodIco.gameObject.SetActive(true);
		
		this.isEnabled = isEnabled;
		// Grey when the whole list is locked or this food cannot be eaten.
		UpdateShader(!isEnabled || !dragonFoodVO.canEat);
	}
	
	private void UpdateShader(bool isGray)
	{
		foodIco.shader = isGray ? Shader.Find(grayShader) : Shader.Find(alphaShader);
	}
	
	bool isEnabled;
	bool _bTableViewDrag;
	bool _bDrag;
	
	/// <summary>
	/// Sticky press keeps the following drag events on this row even after the touch leaves it. A
	/// release also ends the drag and calls the drop handler.
	/// </summary>
	public void OnPress(bool isPressed)
	{
		if (!isEnabled || !canDrag || !food.canEat)
			return;
			
		_bTableViewDrag = false;
		_bDrag = false;
			
		if (enabled) 
		{
			if (isPressed) 
			{
				if (!UICamera.current.stickyPress) 
				{
					mSticky = true;
					UICamera.current.stickyPress = true;
				}
			} 
			else if (mSticky) 
			{
				mSticky = false;
				UICamera.current.stickyPress = false;
			}
			
			mIsDragging = false;
				
			if (!isPressed && OnDropHandler != null)
				OnDropHandler(this, null);
		}
	}
	
	public void OnDrag(Vector2 delta)
	{
		if (!isEnabled || !canDrag || !food.canEat)
			return;
					
		// Ignores mouse IDs below -1, so only touches and the left mouse button drag.
		if (enabled && UICamera.currentTouchID > -2)
		{
			// begin drag food
			if (!_bTableViewDrag)
			{
				// Upward movement steeper than 0.75 of the sideways one starts a food drag, and
				// the rest of the gesture stays a food drag. A delta of (4, 5) passes, since 5 >
				// 3. A delta of (10, 5) fails, since 5 <= 7.5, and the gesture becomes a list
				// scroll.
				if (_bDrag || delta.y > Mathf.Abs(dragFactor*delta.x))
				{					
					_bDrag = true;
					if (OnDragHandler != null) 
						OnDragHandler(this, new ListItem.ItemEventArgs(delta, 1));
					return;
				}
			}
			
			// begin drag table view
			if (!_bDrag && delta.y <= Mathf.Abs(dragFactor*delta.x))
			{
				_bTableViewDrag = true;
			}
		}
	}
	
	public void OnDrop(GameObject go)
	{
		// A gesture already taken as a list scroll never feeds.
		if (!isEnabled || !canDrag || !food.canEat || _bTableViewDrag)
			return;
			
		_bTableViewDrag = false;
		_bDrag = false;

		
		if (OnDropHandler != null)
		{
			OnDropHandler(this, null);
		}
	}
	
	public void SetProxyItemData()
	{	
		// Built once per row and reused. Its collider is off, so raycasts pass through it to the
		// container below, and canDrag is false, so it ignores input.
		if (proxyItem == null){
			proxyItem = UnityEngine.Object.Instantiate(this) as DragonFeedItem;
			proxyItem.lblName.gameObject.SetActive(false);
			proxyItem.bg.gameObject.SetActive(false);
			proxyItem.foodIco.alpha = 0.4f;
			proxyItem.transform.parent = transform.parent;
			proxyItem.transform.localScale = transform.localScale;
			(proxyItem.collider as BoxCollider).enabled = false;
			proxyItem.canDrag = false;
		}
		
		
		Vector3 pos = transform.position;
		pos.z = -5;
		proxyItem.transform.position = pos;
		proxyItem.Visible = true;
		
		DragonFeedProxy feedProxy = ApplicationFacade.Instance.RetrieveProxy("DragonFeedProxy") as DragonFeedProxy;
		
		int unLockLevel = 0;
		int level = feedProxy.CurrentDragon.CurrentLevel;
		// Finds the first template level above the current one that has an item; it stays 0 if
		// there is none.
		foreach (DragonLevelTemplateVO  vo in feedProxy.CurrentDragon.template)
		{
			if (!string.IsNullOrEmpty(vo.item) && vo.level > level)
			{
				unLockLevel = vo.level;
				break;
			}
		}
		
		int totalEXP = 0;
		// Adds up totalExp for each level from the next one through the unlock level.
		for (int i = level + 1; i <= unLockLevel; i++) 
		{
			totalEXP += feedProxy.CurrentDragon.template.Find(delegate(DragonLevelTemplateVO vo) {
				return vo.level == i;
			}).totalExp;
		}
		
		Debuger.Log(food.template.exp+"::"+unLockLevel+"dsfsdf"+totalEXP+":::"+feedProxy.CurrentDragon.CurrentExp+"::"+feedProxy.CurrentDragon.CurrentLevel);
		
		int needEXP = totalEXP - feedProxy.CurrentDragon.CurrentExp;
		
		if (needEXP > 0)
		{
			// Example: level 3, unlock level 5, totalExp values of 100 and 150, and CurrentExp 40
			// give 210 needed. With food exp 50 that is ceil(4.2) = 5, and with DisplayNum 3 the
			// offer is capped at 3.
			int num = Mathf.CeilToInt((float)(needEXP)/(float)food.template.exp); 	// num of food needed
			if ( num >= food.DisplayNum ){
				food.feedQuantity = food.DisplayNum;
			}else{
				food.feedQuantity = num == 0 ? 1 : num;
			}
		}else{
			// When no experience is needed, including when no unlock level was found, the offer is
			// 0.
			food.feedQuantity = 0;
		}
		
		proxyItem.foodNum.text = "X"+food.feedQuantity.ToString();
	}
}

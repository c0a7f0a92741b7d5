/*
 * Shows one march in detail. UpdateContent stores the march, picks which of the recall, reinforce
 * and send-home buttons are shown and enabled, fills the general header through
 * DeploymentGeneralItem, then rebuilds the troop grid with one DeploymentTroopListItem per unit
 * type. Button clicks become events that carry the stored march, so the owning panel decides what
 * back, recall, reinforce, send home and general details do. Every handler reads the march field,
 * so UpdateContent must run before any of those buttons can raise an event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DeploymentDetail : MonoBehaviour
{
	public UIImageButton backButton;
	public UIImageButton recallButton;
	public UIImageButton reinforceButton;
	public UIImageButton sendHomeButton;

	public UILabel recallLabel;
	public UILabel reinforceLabel;
	public UILabel sendHomeLabel;
	public DeploymentGeneralItem generalItem;
	public March march;
	public UIGrid grid;
	public DeploymentTroopListItem itemTemplate;

	/// <summary>
	/// Holds the recall button's layout position from Awake, so UpdateContent can put it back after
	/// a transport march moved it into the send-home slot.
	/// </summary>
	public Vector3 orign;

	public ScrollView troopList;

	public event EventHandler<System.EventArgs> backHandler;
	public event EventHandler<DetailEventArgs> recallHandler;
	public event EventHandler<DetailEventArgs> reinforceHandler;
	public event EventHandler<DetailEventArgs> sendHomeHandler;
	public event EventHandler<DetailEventArgs> generalDetailsHandler;
	
	/// <summary>
	/// Holds the spawned troop rows so that ClearItems can destroy them on the next update.
	/// </summary>
	List<GameObject> gridList = new List<GameObject>();
	public bool disableFunctionButtons = false;
	
	void Awake()
	{
		UIButtonMessage me = backButton.gameObject.AddComponent<UIButtonMessage>();
		me.target = gameObject;
		me.functionName = "Back";
		me.trigger = UIButtonMessage.Trigger.OnClick;
		
		recallLabel.text = PrivetorUtilities.DI18n.T("common.recall");
		reinforceLabel.text = PrivetorUtilities.DI18n.T("common.reinforce");
		sendHomeLabel.text = PrivetorUtilities.DI18n.T("common.send-home");
		
		
		orign = recallButton.transform.localPosition;
	}

	void Back()
	{
		// The event is invoked directly, so a subscriber must be attached before the back button
		// is clicked; DeploymentSwapPanel subscribes right after it instantiates this panel.
		backHandler(this,System.EventArgs.Empty);
	}
	
	public void UpdateContent(CityDetail city,March vo)
	{
		this.march = vo;
		// A march whose city_id matches the viewed city gets the recall and reinforce layout; any
		// other march goes to the stationed AvA branch.
		if(this.march.city_id == city.id){
			if(!disableFunctionButtons){
                recallButton.gameObject.SetActive(true);
            	recallButton.transform.localPosition = orign;
	            reinforceButton.gameObject.SetActive(true);
	            sendHomeButton.gameObject.SetActive(false);
				// A retreating march keeps both buttons visible but disabled.
				if(this.march.status == MarchType.RETREATING) {
					recallButton.isEnabled = false;
					reinforceButton.isEnabled = false;
				}
				else{
					recallButton.isEnabled = true;
					reinforceButton.isEnabled = true;
				}
				// A transport march hides reinforce, and recall moves to the send-home button's
				// position, which stays hidden.
				if(this.march.march_type == MarchType.TRANSPORT_MARCH)
				{
					reinforceButton.gameObject.SetActive(false);
					recallButton.transform.localPosition = sendHomeButton.transform.localPosition;
				}
			}
		}
		else{	//AvA stationed march UI
			AvAProxy proxy = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;
			// With no PlayerPlayer, the send-home button is shown. With one, only marches whose
			// player_id differs from that player get it; otherwise the button states from the
			// previous call are left as they were.
			if(proxy.BattleDelegate.PlayerPlayer == null)
			{
				recallButton.gameObject.SetActive(false);
	            reinforceButton.gameObject.SetActive(false);
	            sendHomeButton.gameObject.SetActive(true);
				if(this.march.status == MarchType.RETREATING) {
					sendHomeButton.isEnabled = false;
				}
				else{
					sendHomeButton.isEnabled = true;
				}
			}
			else
			{
				if(this.march.player_id != proxy.BattleDelegate.PlayerPlayer.id)
				{
					recallButton.gameObject.SetActive(false);
		            reinforceButton.gameObject.SetActive(false);
		            sendHomeButton.gameObject.SetActive(true);
					if(this.march.status == MarchType.RETREATING) {
						sendHomeButton.isEnabled = false;
					}
					else{
						sendHomeButton.isEnabled = true;
					}
				}
			}
		}
		generalItem.UpdateContent(city,vo);
		
		Clear();
		
		CreateTroopsList();
	}
	
	void CreateTroopsList()
	{
        ClearItems();
        
		List<object> arr = new List<object>();
		int i = 0;
        foreach(KeyValuePair<string,int> pair in march.units)
		{
			TroopVO data = new TroopVO(pair.Key, pair.Value);
			// Levels are optional, so a unit with no entry in unit_levels keeps the level that
			// TroopVO starts with.
			if(march.unit_levels != null && march.unit_levels.ContainsKey(pair.Key))
			{
				data.lv = march.unit_levels[pair.Key];
			}
			arr.Add(data);
			
			DeploymentTroopListItem item = Instantiate(itemTemplate) as DeploymentTroopListItem;
			item.Data = data;
			
			Transform t = item.transform;
			t.parent = grid.transform;
			t.localPosition = Vector3.zero;		
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			// Appends the running index so each clone gets its own name; for example, a template
			// named Row gives Row(Clone)0, Row(Clone)1 and so on.
			t.name = t.name + i;
			i++;
			gridList.Add(t.gameObject);
		}
        
		// Reposition lays out the new children first, and UpdateBounds then fits the scroll view
		// to that layout.
		grid.Reposition();
        troopList.UpdateBounds();
	}
	
	void Clear()
	{
		ClearItems();
	}
	
	public void OnDetails()
	{
		generalDetailsHandler(this,new DetailEventArgs(this.march));
	}
	
	public void Recall()
	{
		recallHandler(this,new DetailEventArgs(this.march));
	}
	
	public void Reinforce()
	{
		reinforceHandler(this,new DetailEventArgs(this.march));
	}
	
	public void SendHome()
	{
		sendHomeHandler(this,new DetailEventArgs(this.march));
	}
	
	private void ClearItems()
	{
		// Detaching first takes the old rows out of the grid at once, because Destroy only takes
		// effect at the end of the frame and Reposition would otherwise still see them.
		grid.transform.DetachChildren();
		foreach(GameObject obj in gridList)
		{
			Destroy(obj);	
		}
		gridList.Clear();
	}
	
	public class DetailEventArgs:System.EventArgs
	{
		public March march;
		public DetailEventArgs(March march)
		{
			this.march = march;
		}
	}
}

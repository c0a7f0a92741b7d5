/*
 * Builds a scrolling list with one item per entry in manifestVO.city_troops_list["capital"].
 * CreateContent stores the manifest and rebuilds the list, and UpdateList refreshes the existing
 * items in place. Clicks on any item are forwarded through clickItemHandler with the list as
 * sender. Of the IUIPage members, only Data holds a value; Open and Close do nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PrivetorUtilities;

public class ChallengeList : DScrollList ,IUIPage
	{
		private ManifestVO manifestVO ;
		public DListItem	itemTemplate;
		object data;
		private List<TroopListItem> troopsList = new List<TroopListItem>();

		public event EventHandler<ListItem.ItemEventArgs> clickItemHandler;
		public event EventHandler OpeningComplete;
		public event EventHandler ClosingComplete;
		public event EventHandler GoBack;

		private void Awake()
		{			
			base.Awake ();
		}

		
		public void CreateContent(ManifestVO vo)
		{
			// Clearing the tracked items here pairs with RemoveAll in CreateList, so troopsList
			// indices line up with the new rows.
			troopsList.Clear();
			manifestVO =  vo;
			CreateList();
		}
		
		private void CreateList()
		{
			// Existing rows are removed first so that repeated calls do not stack duplicates.
			RemoveAll(true);
			
			TroopListItem troopsItem = null;
			for (int i = 0; i < DataCount; i++)
			{
				troopsItem = (TroopListItem)UnityEngine.Object.Instantiate(itemTemplate);
				this.AddItem(troopsItem.gameObject);
				
				troopsItem.Data = this.manifestVO.city_troops_list["capital"][i] ;
				troopsItem.UpdateContent();
				troopsItem.clickHandler += ItemPressed;
				troopsList.Add(troopsItem);

			}
		}
		
		public void UpdateList()
		{
			// Requires troopsList to hold at least DataCount items, which CreateContent ensures
			// for the same manifest.
			for (int i = 0; i < DataCount; i++)
			{
				troopsList[i].UpdateContent();
			}
		}

		
		
		protected void ItemPressed (object sender , ListItem.ItemEventArgs e)
		{
			clickItemHandler(this, e);
		}
		
		public int DataCount
		{
			get 
			{
				// Read on every access, so it reflects the manifest's current capital list.
				return this.manifestVO.city_troops_list["capital"] .Count;
			}
		}
		
		#region IUIPage Members
		
		public virtual object Data
		{
			get{return data;}
			set{ data = value; }
		}
		
		public virtual void Open()
		{
		}
		
		public virtual void Close()
		{
		}
		
		#endregion
	}

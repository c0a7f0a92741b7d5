using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps one dot per chat view and checks only the dot of the selected view.
/// </summary>
public class ChatBarSelectedViewMonitor : MonoBehaviour 
{
	// Maintains a dot for each tab associated with a chat view.
	// Selection displays one of the dots.
	
	// Dot sequence laid out L-to-R for however many views there are.
	// This GO's parent is positioned to center the sequence about the parent's center.
	public GameObject MainContainer;
	
	public List<UICheckbox> Checkboxes = new List<UICheckbox>();

	private int selectedIndex = 0;
	public int SelectedIndex {
		get { return selectedIndex; }
		// An index outside the list, such as -1, leaves every dot unchecked.
		set {
			selectedIndex = value;

			for (int i = 0; i < Checkboxes.Count; i++)
				Checkboxes[i].isChecked = (i == selectedIndex);
		}
	}
		
	private int numItems = 0;
	public int NumItems {
		get { return numItems; }
		// Dots past NumItems are hidden; values above Checkboxes.Count show every dot without
		// adding more.
		set {
			numItems = value;
			for (int i = 0; i < Checkboxes.Count; i++)
			{
				bool isActive = i < numItems;
				Checkboxes[i].gameObject.SetActive(isActive);	
			}
				
			
				
			// Center all the checkboxes on the main container
			Transform centeringContainer = MainContainer.transform;
			// Bounds are measured after the hiding above, so only active dots count toward the
			// width used for centering.
			float w = NGUIMath.CalculateRelativeWidgetBounds(this.transform, centeringContainer).size.x;
			Vector3 offset = centeringContainer.localPosition;
			offset.x = -w/2;
			centeringContainer.localPosition = offset;
		}
	}
}

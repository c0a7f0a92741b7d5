/*
 * Provides two comparers that order Hashtable items by their effect entry, read as an int. One
 * puts larger effects first and the other puts smaller effects first. Items tie when their values
 * are equal, and a missing or null effect converts to 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ItemComparerByEffectDesc: IComparer<Hashtable>
{	
	public ItemComparerByEffectDesc()
	{}
	
	public int Compare(Hashtable ItemLeft, Hashtable ItemRight)
	{
		int itemLeft = Convert.ToInt32(ItemLeft["effect"]);
		int itemRight = Convert.ToInt32(ItemRight["effect"]);
		
		
		// Returning -1 for the larger value puts it first, so effects 3 and 7 sort as 7, 3.
		if(itemLeft > itemRight) 
		{	
			return -1;
		}
		
		if(itemLeft < itemRight)
		{
			return 1;
		}
		
		return 0;
	}
}

public class ItemComparerByEffectAsc: IComparer<Hashtable>
{	
	public ItemComparerByEffectAsc()
	{}
	
	public int Compare(Hashtable ItemLeft, Hashtable ItemRight)
	{
		int itemLeft = Convert.ToInt32(ItemLeft["effect"]);
		int itemRight = Convert.ToInt32(ItemRight["effect"]);
		
		
		if(itemLeft > itemRight) 
		{	
			return 1;
		}
		
		if(itemLeft < itemRight)
		{
			return -1;
		}
		
		return 0;
	}
}

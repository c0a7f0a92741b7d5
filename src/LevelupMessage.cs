/*
 * Level-up notice with a title, a level, and current and next tables of ints keyed three levels
 * deep.
 */
using System;
using System.Collections.Generic;

public class LevelupMessage
{
	public String title;
	public int level;
	public Dictionary<String, Dictionary<String, Dictionary<String, int>>> current;
	public Dictionary<String, Dictionary<String, Dictionary<String, int>>> next;
}

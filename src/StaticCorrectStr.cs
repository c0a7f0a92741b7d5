/*
 * Trims leading and trailing double quotes from every string of an array, changing it in place.
 */
using System;

	public  class StaticCorrectStr
	{
		public StaticCorrectStr ()
		{

		}
	public static void CorrectStr (String[] strs)
	{
		for (int i = 0; i<strs.Length; i++) {
			strs [i] = strs [i].Trim (new Char[]{ '\"' });
		}
	}
};

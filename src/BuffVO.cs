/*
 * Type with no fields; both constructors, including the dictionary one, do nothing.
 */
using System.Collections.Generic;


	public class BuffVO
	{
		public BuffVO()
		{}
		
		public BuffVO(IDictionary<string, object> buffObj)
		{
		}
	}

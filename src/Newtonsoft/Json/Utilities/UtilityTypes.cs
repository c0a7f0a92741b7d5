/*
 * Delegates for factories and method calls, and internal interfaces that expose the object behind
 * a wrapped list or dictionary.
 */
using System.Collections;

namespace Newtonsoft.Json.Utilities
{
	internal delegate T Creator<T>();

	public delegate object D1();

	internal interface IWrappedCollection : IList
	{
		object UnderlyingCollection { get; }
	}

	internal interface IWrappedDictionary : IDictionary
	{
		object UnderlyingDictionary { get; }
	}

	internal interface IWrappedList : IList
	{
		object UnderlyingList { get; }
	}

	internal delegate TResult MethodCall<T, TResult>(T target, params object[] args);
}

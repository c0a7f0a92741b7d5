/*
 * A token sequence whose object-keyed indexer returns another token sequence, so lookups can be
 * chained.
 */
using System.Collections.Generic;

namespace Newtonsoft.Json.Linq
{
	public interface IJEnumerable<T> : IEnumerable<T> where T : JToken
	{
		IJEnumerable<JToken> this[object key] { get; }
	}
}

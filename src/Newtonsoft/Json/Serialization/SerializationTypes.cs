/*
 * Contracts for resolving a Type to its JsonContract and for getting or setting a member value on
 * a target object.
 */
using System;

namespace Newtonsoft.Json.Serialization
{
	public interface IContractResolver
	{
		JsonContract ResolveContract(Type type);
	}

	internal interface IMetadataTypeAttribute
	{
		Type MetadataClassType { get; }
	}

	public interface IValueProvider
	{
		void SetValue(object target, object value);

		object GetValue(object target);
	}

	public delegate object ObjectConstructor<T>(params object[] args);
}

/*
 * Serialization option enums and a line-info contract; the enums marked Flags combine by bitwise
 * OR.
 */
using System;

namespace Newtonsoft.Json
{
	public enum ConstructorHandling
	{
		Default,
		AllowNonPublicDefaultConstructor,
	}

	[Flags]
	public enum DefaultValueHandling
	{
		Include = 0,
		Ignore = 1,
		Populate = 2,
		/// <summary>
		/// The value 3 is Ignore (1) | Populate (2), so a check for either flag passes for it.
		/// </summary>
		IgnoreAndPopulate = 3,
	}

	public enum Formatting
	{
		None,
		Indented,
	}

	public interface IJsonLineInfo
	{
		bool HasLineInfo();

		int LineNumber { get; }

		int LinePosition { get; }
	}

	public enum MemberSerialization
	{
		OptOut,
		OptIn,
	}

	public enum MissingMemberHandling
	{
		Ignore,
		Error,
	}

	public enum NullValueHandling
	{
		Include,
		Ignore,
	}

	public enum ObjectCreationHandling
	{
		Auto,
		Reuse,
		Replace,
	}

	[Flags]
	public enum PreserveReferencesHandling
	{
		None = 0,
		Objects = 1,
		Arrays = 2,
		/// <summary>
		/// All is Objects (1) | Arrays (2), which is 3.
		/// </summary>
		All = 3,
	}

	public enum ReferenceLoopHandling
	{
		Error,
		Ignore,
		Serialize,
	}

	public enum Required
	{
		Default,
		AllowNull,
		Always,
	}

	[Flags]
	public enum TypeNameHandling
	{
		None = 0,
		Objects = 1,
		Arrays = 2,
		Auto = 4,
		/// <summary>
		/// All is 3, Objects | Arrays, and does not include Auto (4); All | Auto would be 7.
		/// </summary>
		All = 3,
	}
}

/*
 * A two-member enum that tells a base-class example object from a subclass one.
 */
namespace DustinHorne.Json.Examples
{
	public enum JNObjectType
	{
		BaseClass,
		SubClass,
	}
}

/*
 * Internal XML node contracts for declarations and elements, plus a date-time mode enum; a
 * declaration's Version is read-only, while Encoding and Standalone can be set.
 */
namespace Newtonsoft.Json.Converters
{
	internal interface IXmlDeclaration : IXmlNode
	{
		string Version { get; }

		string Encoding { get; set; }

		string Standalone { get; set; }
	}

	internal interface IXmlElement : IXmlNode
	{
		void SetAttributeNode(IXmlNode attribute);

		string GetPrefixOfNamespace(string namespaceURI);
	}

	public enum JsonDateTimeSerializationMode
	{
		Local,
		Utc,
		Unspecified,
		RoundtripKind,
	}
}

/*
 * Contracts for JsonFx's pluggable data readers and writers, and for finding them by content type,
 * file extension or request headers.
 */
using System;
using System.IO;
using System.Text;

namespace JsonFx.Json
{
	public interface IDataReader
	{
		string ContentType { get; }

		object Deserialize(TextReader input, Type data);
	}

	public interface IDataReaderProvider
	{
		IDataReader Find(string contentTypeHeader);
	}

	public interface IDataWriter
	{
		Encoding ContentEncoding { get; }

		string ContentType { get; }

		string FileExtension { get; }

		void Serialize(TextWriter output, object data);
	}

	public interface IDataWriterProvider
	{
		IDataWriter DefaultDataWriter { get; }

		IDataWriter Find(string extension);

		IDataWriter Find(string acceptHeader, string contentTypeHeader);
	}

	/// <summary>
	/// A type implements this to handle its own JSON conversion through the given JsonReader and
	/// JsonWriter.
	/// </summary>
	public interface IJsonSerializable
	{
		void ReadJson(JsonReader reader);

		void WriteJson(JsonWriter writer);
	}

	public delegate void WriteDelegate<T>(JsonWriter writer, T value);
}

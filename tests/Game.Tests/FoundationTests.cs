/*
 * Round-trips a comm.Msg through protobuf-net twice, checking that a message code never assigned
 * still reads as unspecified after deserializing, and that one assigned reads as specified.
 */
using System.IO;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class FoundationTests
{
	[Fact]
	public void ServerMessageKeepsAnAbsentCodeAbsentThroughTheWire()
	{
		var sent = new comm.Msg { msg_type = comm.MsgType.STR, msg = "hello" };
		sent.i18n_args.Add(new comm.I18nArg { key = "name", value = "Bob" });
		var stream = new MemoryStream();
		ProtoBuf.Serializer.Serialize(stream, sent);
		// Rewind, or Deserialize would start reading at the stream's end.
		stream.Position = 0;
		var got = ProtoBuf.Serializer.Deserialize<comm.Msg>(stream);
		Assert.Equal(comm.MsgType.STR, got.msg_type);
		Assert.Equal("hello", got.msg);
		Assert.Single(got.i18n_args);
		Assert.False(got.msg_codeSpecified);

		sent.msg_code = comm.MsgCode.INVALID_LOGIN;
		// A fresh stream, so the second message isn't appended after the first.
		stream = new MemoryStream();
		ProtoBuf.Serializer.Serialize(stream, sent);
		stream.Position = 0;
		Assert.True(ProtoBuf.Serializer.Deserialize<comm.Msg>(stream).msg_codeSpecified);
	}
}

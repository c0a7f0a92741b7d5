/// <summary>
/// One protobuf frame of the game socket: the feature and function codes it is routed by, the id of
/// the request it answers (0 for a push) and the serialized message.
/// </summary>
public class NetMessage
{
	public int featureCode;
	public int featureFunCode;
	public long messageId;
	public byte[] Payload;

	public NetMessage(int featureCode, int featureFunCode, long messageId, byte[] payload)
	{
		this.featureCode = featureCode;
		this.featureFunCode = featureFunCode;
		this.messageId = messageId;
		this.Payload = payload ?? new byte[0];
	}

	public override string ToString()
	{
		return "fc : " + featureCode + ", fpc : " + featureFunCode + ", messageId : " + messageId + ", bytes : " + Payload.Length;
	}
}

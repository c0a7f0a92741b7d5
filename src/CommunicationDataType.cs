/// <summary>
/// Which channel's data failed to be read, logged as the code of a DataInterpretCommunicationError.
/// </summary>
public enum CommunicationDataType
{
	AvA = 1,
}

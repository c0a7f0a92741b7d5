/// <summary>
/// Where a communication error of type MiteTo.ErrorType.DataInterpretCommunicationError was
/// found: the code logged with it.
/// </summary>
public enum DataInterpretCommunicationError
{
	ChatProxyOnSocketData = 1,
}

/*
 * Error categories spaced a hundred apart, a callback that returns a string, and log levels
 * ordered from Debug (0) to Fatal (4).
 */
namespace MiteTo
{
	public enum ErrorType
	{
		NoError = 0,
		BeLogicError = 100,
		FeLogicErrorCrash = 200,
		PaymentError = 300,
		DataInterpretCommunicationError = 400,
		ThirdPartyPlugInCrash = 500,
	}

	public delegate string GetString();

	public enum Level
	{
		Debug,
		Info,
		Warn,
		Error,
		Fatal,
	}
}

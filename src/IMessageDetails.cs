/// <summary>
/// The details of a system message (SystemMessageVO.Details), read from its JSON.
/// </summary>
public interface IMessageDetails
{
}

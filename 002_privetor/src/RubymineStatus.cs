/// <summary>
/// The state of a bought ruby mine as the server reports it after a purchase or a claim; the
/// client only hands the list on (RubymineProxy.UpdateRubyMineState).
/// </summary>
public class RubymineStatus
{
}

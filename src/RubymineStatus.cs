/// <summary>
/// The state of one ruby mine as the server reports it after a login, a purchase or a claim
/// (RubymineProxy.UpdateRubyMineState): which mine, the rubies a claim gives, when the mine ends
/// (-1 never), when the next claim is due and, for the first mine, when its one-time pack ends.
/// Times are server seconds.
/// </summary>
public class RubymineStatus
{
	public int mine;
	public int rubies;
	public long end_at;
	public long cooldown_at;
	public long newbie_end_at;
}

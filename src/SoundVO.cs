/// <summary>
/// Describes a sound to play: its name, the channel it plays on, and an integer priority.
/// </summary>
public class SoundVO
{
    public string Name;
    public SoundChannel Channel;
    public int Priority;

    public SoundVO(string name, SoundChannel channel, int priority)
    {
        Name = name;
        Channel = channel;
        Priority = priority;
    }
}

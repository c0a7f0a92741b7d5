/// <summary>
/// Pairs a sound channel with its muted flag, both set by the constructor.
/// </summary>
public class SoundChannelVO
{
    public SoundChannel Channel;
    public bool Muted;

    public SoundChannelVO(SoundChannel channel, bool muted)
    {
        Channel = channel;
        Muted = muted;
    }
}

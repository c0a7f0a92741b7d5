// Stand-in for the 2D Toolkit (tk2d) animated sprite component: Play starts its clip and Stop halts
// it. No clip data exists here, so only the playing state is kept.
public class tk2dAnimatedSprite : tk2dSprite
{
#pragma warning disable CS0414
    private bool playing;
#pragma warning restore CS0414

    public void Play()
    {
        playing = true;
    }

    public void Stop()
    {
        playing = false;
    }
}

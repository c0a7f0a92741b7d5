/*
 * Turns sound requests into playSound and setSoundChannelMuteStatus notifications, and keeps the
 * main background playlist, its current index and each channel's mute flag. PlayMainBGM either
 * installs a new playlist and starts at track 0 or, given null, moves to the next track with
 * wraparound. Tracks play on the BGM channel under a "BGM/" prefix.
 */
using System.Collections.Generic;

/// <summary>
/// Proxy used to play sounds.
/// </summary>
public class SoundProxy: PureMVC.Patterns.Proxy
{
    new public const string NAME = "sound";

    private List<string> mainBGMPlaylist = new List<string>();
    private int currentBGMTrackIndex;

    private Dictionary<SoundChannel, bool> channelMuteStatus = new Dictionary<SoundChannel, bool>();

    public SoundProxy(): base(NAME){}

    public void PlaySound(string soundName, SoundChannel channel = SoundChannel.SFX, int priority = 0)
    {
        SendNotification("playSound", new SoundVO(soundName, channel, priority));
    }

    public void PlayMainBGM(IList<string> playlist = null)
    {
        if (playlist != null)
        {
            mainBGMPlaylist = new List<string>(playlist);
            currentBGMTrackIndex = 0;
        }
        else
        {
            // Needs a playlist set earlier, since an empty list makes the modulo divide by zero.
            // With the six-track default list, index 5 wraps to 0.
            currentBGMTrackIndex = (currentBGMTrackIndex + 1) % mainBGMPlaylist.Count;
        }
        PlaySound("BGM/" + mainBGMPlaylist[currentBGMTrackIndex], SoundChannel.BGM);
    }

    public void PlayMainBGM(string soundName)
    {
        PlayMainBGM(new List<string>(){soundName});
    }

    public void PlayDefaultMainBGM()
    {
        PlayMainBGM(new List<string>()
        {
            "game_track",
					"ambience_long",
					"ambience_long",
					"ambience_long",
					"ambience_long",
					"ambience_long"
        });
    }

    public int CurrentBGMTrackIndex
    {
        get { return currentBGMTrackIndex; }
    }

    public List<string> MainBGMPlaylist
    {
        // Returns a copy, so callers cannot change the stored playlist.
        get { return new List<string>(mainBGMPlaylist); }
    }

    public bool GetChannelMuteStatus(SoundChannel channel)
    {
        // A channel that was never set reads as not muted.
        return channelMuteStatus.ContainsKey(channel) && channelMuteStatus[channel];
    }

    public void SetChannelMuteStatus(SoundChannel channel, bool muted)
    {
        channelMuteStatus[channel] = muted;
        SendNotification("setSoundChannelMuteStatus", new SoundChannelVO(channel, muted));
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sounds (clips under Resources/SoundLocationRootPath) on named channels, each
/// sound on an AudioSource of its own under this object. A muted channel keeps playing silently;
/// a sound that ends by itself raises SoundComplete. When the app pauses every sound pauses; on
/// resume they go on, except those of ChannelsToIgnoreWhenResumingFromPause.
/// </summary>
public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// One playing sound.
    /// </summary>
    public class Sound
    {
        public string Name;
        public string ChannelName;
        public int Priority;
        public bool Loop;
        public AudioSource AudioSource;
    }

    public class SoundCompleteEventArgs : EventArgs
    {
        public Sound Sound;

        public SoundCompleteEventArgs(Sound sound)
        {
            Sound = sound;
        }
    }

    private static SoundManager _instance;

    public string SoundLocationRootPath = string.Empty;
    public string DefaultChannelName = "default";
    public List<string> ChannelsToIgnoreWhenResumingFromPause = new List<string>();
    /// <summary>
    /// Sounds whose names start with one of these are not played (e.g. "FEMALE/" voices outside
    /// English).
    /// </summary>
    public List<string> SoundNamePrefixesToIgnore = new List<string>();

    public event EventHandler<SoundCompleteEventArgs> SoundComplete;

    private readonly List<Sound> playing = new List<Sound>();
    private readonly HashSet<string> mutedChannels = new HashSet<string>();
    private bool paused;

    /// <summary>
    /// The one SoundManager; made (on an object of its own) when there is none.
    /// </summary>
    public static SoundManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("SoundManager").AddComponent<SoundManager>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    /// <summary>
    /// Starts the sound soundName on the channel (the default one when null); null when the name
    /// is one of the ignored ones.
    /// </summary>
    public Sound PlaySound(string soundName, string channelName = null, int priority = 0, bool loop = false)
    {
        foreach (string prefix in SoundNamePrefixesToIgnore)
        {
            if (soundName.StartsWith(prefix))
            {
                return null;
            }
        }
        Sound sound = new Sound();
        sound.Name = soundName;
        sound.ChannelName = channelName ?? DefaultChannelName;
        sound.Priority = priority;
        sound.Loop = loop;

        GameObject holder = new GameObject(soundName);
        holder.transform.parent = transform;
        AudioSource source = holder.AddComponent<AudioSource>();
        source.clip = Resources.Load(SoundLocationRootPath + soundName, typeof(AudioClip)) as AudioClip;
        if (source.clip == null)
        {
            Debuger.LogWarning("SoundManager: no clip " + SoundLocationRootPath + soundName);
        }
        source.loop = loop;
        source.mute = mutedChannels.Contains(sound.ChannelName);
        sound.AudioSource = source;
        if (!paused)
        {
            source.Play();
        }
        playing.Add(sound);
        return sound;
    }

    public void StopSound(Sound sound)
    {
        if (sound == null || !playing.Remove(sound))
        {
            return;
        }
        sound.AudioSource.Stop();
        Destroy(sound.AudioSource.gameObject);
    }

    public void SetChannelMuteStatus(string channelName, bool muted)
    {
        if (muted)
        {
            mutedChannels.Add(channelName);
        }
        else
        {
            mutedChannels.Remove(channelName);
        }
        foreach (Sound sound in playing)
        {
            if (sound.ChannelName == channelName)
            {
                sound.AudioSource.mute = muted;
            }
        }
    }

    /// <summary>
    /// Sounds that played their clip to the end are removed and reported.
    /// </summary>
    void Update()
    {
        if (paused)
        {
            return;
        }
        foreach (Sound sound in playing.ToArray())
        {
            if (sound.AudioSource.clip != null && !sound.AudioSource.isPlaying)
            {
                StopSound(sound);
                if (SoundComplete != null)
                {
                    SoundComplete(this, new SoundCompleteEventArgs(sound));
                }
            }
        }
    }

    void OnApplicationPause(bool pause)
    {
        paused = pause;
        foreach (Sound sound in playing)
        {
            if (pause)
            {
                sound.AudioSource.Pause();
            }
            else if (!ChannelsToIgnoreWhenResumingFromPause.Contains(sound.ChannelName))
            {
                sound.AudioSource.Play();
            }
        }
    }
}

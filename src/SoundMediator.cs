/*
 * Turns "playSound" and mute notifications into sound manager calls and keeps background music
 * running. It tracks the current BGM-channel instance, so a new BGM stops the old one, and it
 * falls back to the proxy's default main BGM when playing returns null. When a BGM-channel sound
 * completes, it restarts main BGM through the proxy. A timer under the manager recomputes the BGM
 * mute state on every tick. Channels are named by their enum's integer value as a string.
 */
using PureMVC.Interfaces;
using System;
using System.Collections.Generic;
using UnityEngine;

public class SoundMediator : PureMVC.Patterns.Mediator {

  public new const string NAME = "sound";

  public SoundMediator(SoundManager manager) : base(NAME, manager) {}
	
  protected SoundManager Manager {
    get { return m_viewComponent as SoundManager; }
  }

  private SoundManager.Sound PlaySound(string soundName, string channelName, int priority) {
    return Manager.PlaySound(soundName, channelName, priority, false);
  }

  protected SoundProxy SoundProxy {
    get { return Facade.RetrieveProxy(NAME) as SoundProxy; }
  }

  public override void OnRegister () {
    base.OnRegister ();
    // The comparison is on channel name strings, so it depends on the same ChannelEnumToString
    // conversion used when playing.
    Manager.SoundComplete += delegate(object sender, SoundManager.SoundCompleteEventArgs e) {
      if (e.Sound.ChannelName == ChannelEnumToString(SoundChannel.BGM)) {
        SoundProxy.PlayMainBGM();
      }
    };
    InitDeviceSoundCheckTimer();
  }

  private void InitDeviceSoundCheckTimer() {
    // The timer is parented under the manager so it lives in the manager's hierarchy; the tick
    // handler still skips the update when Manager is null.
    deviceSoundCheckTimer = new GameObject("deviceSoundCheckTimer").AddComponent<DeviceSoundCheckTimer>();
    deviceSoundCheckTimer.transform.parent = Manager.transform;
    deviceSoundCheckTimer.Tick += delegate(object sender, EventArgs e) {
      // BGM is muted when the proxy marks it muted or other device audio is playing; each tick
      // overwrites any mute set directly through setSoundChannelMuteStatus with this value.
      bool muted = SoundProxy.GetChannelMuteStatus(SoundChannel.BGM) || NativeCaller.OtherAudioIsPlaying();
      if (Manager != null)
        Manager.SetChannelMuteStatus(ChannelEnumToString(SoundChannel.BGM), muted);
    };
  }

  private DeviceSoundCheckTimer deviceSoundCheckTimer;
  private SoundManager.Sound currentBGMSoundInstance;

  override public IList<string> ListNotificationInterests() {
		IList<string> noteList = base.ListNotificationInterests();
		noteList.Add("playSound");
    noteList.Add("setSoundChannelMuteStatus");
    return noteList;
	}

	override public void HandleNotification(INotification notification) {
		base.HandleNotification(notification);
    object noteBody = notification.Body;
    switch (notification.Name) {
      case "playSound":
        HandlePlaySound(noteBody);
        break;
      case "setSoundChannelMuteStatus":
        SoundChannelVO sound = noteBody as SoundChannelVO;
        Manager.SetChannelMuteStatus(ChannelEnumToString(sound.Channel), sound.Muted);
        break;
    }
  }

  private void HandlePlaySound(object noteBody) {
    var sound = noteBody as SoundVO;
    var channel = sound.Channel;
    var instance = PlaySound(sound.Name, ChannelEnumToString(channel), sound.Priority);
    if (channel == SoundChannel.BGM) {
      HandlePlayBGM(instance);
    }
  }

  /// <summary>
  /// The previous BGM is stopped before the new instance replaces it; a null instance still
  /// replaces the tracked one and then requests the default main BGM.
  /// </summary>
  private void HandlePlayBGM(SoundManager.Sound soundInstance) {
    if (currentBGMSoundInstance != null) {
      Manager.StopSound(currentBGMSoundInstance);
    }
    currentBGMSoundInstance = soundInstance;
    if (soundInstance == null) {
      SoundProxy.PlayDefaultMainBGM();
    }
  }

  /// <summary>
  /// E.g. an enum member with value 2 becomes "2".
  /// </summary>
  protected static string ChannelEnumToString(SoundChannel channelEnum) {
    return ((int)channelEnum).ToString();
  }
}

/*
 * Settings panel whose selectors edit one shared GameSettingsData. Init has to run first: it
 * stores the settings object and binds each selector's current value and change handler. Every
 * handler writes its field into that same object and pushes the whole object through
 * Env.play.SetGameSettings. Toggle selectors use index 1 for on; any other value means off.
 */
using Zenmetor.ContractKiller3.Game.Server;

namespace Zenmetor.ContractKiller3 {
public class SettingsSelectors : ModalDialogContent {
  public UISelector Sound;
  public UISelector Music;
  public UISelector Sensitivity;
  public UISelector Notifications;
  public UISelector Bragging;

  private GameSettingsData _settings;

  public void Init(GameSettingsData settings) {
    _settings = settings;

    Sound.Init(_settings.SoundsEnabled ? 1 : 0, val => OnSoundSelected(val));
    Music.Init(_settings.MusicEnabled ? 1 : 0, val => OnMusicSelected(val));
    Sensitivity.Init(_settings.SensivityLevel, val => OnSensitivitySelected(val));

    if(Notifications != null) {
      Notifications.Init(_settings.NotificationsEnabled ? 1 : 0, val => OnNotificationsSelected(val));
    }
    if(Bragging != null) {
      Bragging.Init(_settings.BraggingEnabled ? 1 : 0, val => OnBraggingSelected(val));
    }

    // When both selectors exist, Sensitivity takes Bragging's position and Bragging is hidden.
    if(Sensitivity != null && Bragging != null) {
      Sensitivity.transform.position = Bragging.transform.position;
      Bragging.gameObject.SetActive(false);
    }

    // In the same way, Sound moves into Notifications' slot and Notifications is hidden.
    if(Notifications != null && Sound != null) {
      Sound.transform.position = Notifications.transform.position;
      Notifications.gameObject.SetActive(false);
    }
  }

  public void OnSoundSelected(int val) {
    _settings.SoundsEnabled = (val == 1);
    Env.play.SetGameSettings(_settings);
  }

  public void OnMusicSelected(int val) {
    _settings.MusicEnabled = (val == 1);
    Env.play.SetGameSettings(_settings);
  }

  public void OnSensitivitySelected(int val) {
    _settings.SensivityLevel = val;
    Env.play.SetGameSettings(_settings);
  }

  public void OnNotificationsSelected(int val) {
    _settings.NotificationsEnabled = (val == 1);
    // Turning notifications on also raises the global notification flag if it is off. Turning them
    // off leaves that flag unchanged.
    if(_settings.NotificationsEnabled && !Env.notifications.anyNotificationsEnabled) {
      Env.notifications.anyNotificationsEnabled = true;
    }
    Env.play.SetGameSettings(_settings);
  }

  public void OnBraggingSelected(int val) {
    _settings.BraggingEnabled = (val == 1);
    Env.play.SetGameSettings(_settings);
  }
}
}

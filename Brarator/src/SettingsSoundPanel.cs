/*
 * Sound settings screen where the player picks one of four levels (off, low, mid, max) for each of
 * five volume channels: music, ambient, UI, game and chat. The click handlers go through one
 * setter per channel. Each setter writes the chosen level into the SoundConfig returned by
 * SbConfigManager.GetSound and saves only when the value really changes. Clicking never redraws
 * the buttons directly; OnPanelUpdate reads the config again on every update and sets each
 * button's highlight from it. Escape and the back button both hide this panel and reopen
 * SettingsPanel.
 */
using UnityEngine;
using UnityEngine.UI;
using Brarator;
using Brarator.Unity;
using TMPro;

public class SettingsSoundPanel : DirePanelBase
{
  /// <summary>
  /// Foreground image of each level button. In OnPanelUpdate each one is passed with the text field
  /// of the same channel and level, so the two lists must stay matched slot by slot.
  /// </summary>
  public Image   		MusicVolumeOffForeground;
  public Image   		MusicVolumeLowForeground;
  public Image   		MusicVolumeMidForeground;
  public Image   		MusicVolumeMaxForeground;

  public Image   		AmbientVolumeOffForeground;
  public Image   		AmbientVolumeLowForeground;
  public Image   		AmbientVolumeMidForeground;
  public Image   		AmbientVolumeMaxForeground;

  public Image   		UiVolumeOffForeground;
  public Image   		UiVolumeLowForeground;
  public Image   		UiVolumeMidForeground;
  public Image   		UiVolumeMaxForeground;

  public Image   		GameVolumeOffForeground;
  public Image   		GameVolumeLowForeground;
  public Image   		GameVolumeMidForeground;
  public Image   		GameVolumeMaxForeground;

  public Image   		ChatVolumeOffForeground;
  public Image   		ChatVolumeLowForeground;
  public Image   		ChatVolumeMidForeground;
  public Image   		ChatVolumeMaxForeground;

  /// <summary>
  /// Labels of the level buttons, paired by channel and level with the foreground images above.
  /// </summary>
  public TextMeshProUGUI    MusicVolumeOffText 		= null;
  public TextMeshProUGUI    MusicVolumeLowText 		= null;
  public TextMeshProUGUI    MusicVolumeMidText 		= null;
  public TextMeshProUGUI    MusicVolumeMaxText 		= null;

  public TextMeshProUGUI    AmbientVolumeOffText 	= null;
  public TextMeshProUGUI    AmbientVolumeLowText 	= null;
  public TextMeshProUGUI    AmbientVolumeMidText 	= null;
  public TextMeshProUGUI    AmbientVolumeMaxText 	= null;

  public TextMeshProUGUI    UiVolumeOffText 		= null;
  public TextMeshProUGUI    UiVolumeLowText 		= null;
  public TextMeshProUGUI    UiVolumeMidText 		= null;
  public TextMeshProUGUI    UiVolumeMaxText 		= null;

  public TextMeshProUGUI    GameVolumeOffText 	= null;
  public TextMeshProUGUI    GameVolumeLowText 	= null;
  public TextMeshProUGUI    GameVolumeMidText 	= null;
  public TextMeshProUGUI    GameVolumeMaxText 	= null;

  public TextMeshProUGUI    ChatVolumeOffText 		= null;
  public TextMeshProUGUI    ChatVolumeLowText 		= null;
  public TextMeshProUGUI    ChatVolumeMidText 		= null;
  public TextMeshProUGUI    ChatVolumeMaxText 		= null;



  /// <summary>
  /// Escape goes back to the settings screen in the same way as the back button.
  /// </summary>
  internal override void OnEscapePressed()
  {
    OnClick_GoBackToSettings();
  }


  protected override void OnPanelAwake() {}
  protected override void OnPanelStart() {}

  protected override void OnPanelDestroy() {}

  protected override void OnPanelShow() {}
  protected override void OnPanelHide() {}


  /// <summary>
  /// Runs on each update and redraws all twenty buttons from the stored config. For each channel,
  /// only the button whose level equals the stored value is passed true. If GetSound returns null,
  /// nothing is redrawn and the buttons keep whatever state they last had.
  /// </summary>
  protected override void OnPanelUpdate()
	{
		SoundConfig settings = SbConfigManager.GetSound();
    if ( settings == null ) return;

    // Example: with MusicVolume at MID, only the third of these four calls passes true, and the
    // OFF, LOW and MAX music buttons are passed false.
    UiManager.SetUiToggleButton( MusicVolumeOffForeground,	MusicVolumeOffText, 	settings.MusicVolume == SbQualityLevel.OFF, false );
    UiManager.SetUiToggleButton( MusicVolumeLowForeground,	MusicVolumeLowText, 	settings.MusicVolume == SbQualityLevel.LOW, false );
    UiManager.SetUiToggleButton( MusicVolumeMidForeground,	MusicVolumeMidText, 	settings.MusicVolume == SbQualityLevel.MID, false );
    UiManager.SetUiToggleButton( MusicVolumeMaxForeground,	MusicVolumeMaxText, 	settings.MusicVolume == SbQualityLevel.MAX, false );

    UiManager.SetUiToggleButton( AmbientVolumeOffForeground,	AmbientVolumeOffText, 	settings.AmbientVolume == SbQualityLevel.OFF, false );
    UiManager.SetUiToggleButton( AmbientVolumeLowForeground,	AmbientVolumeLowText, 	settings.AmbientVolume == SbQualityLevel.LOW, false );
    UiManager.SetUiToggleButton( AmbientVolumeMidForeground,	AmbientVolumeMidText, 	settings.AmbientVolume == SbQualityLevel.MID, false );
    UiManager.SetUiToggleButton( AmbientVolumeMaxForeground,	AmbientVolumeMaxText, 	settings.AmbientVolume == SbQualityLevel.MAX, false );

    UiManager.SetUiToggleButton( UiVolumeOffForeground,	UiVolumeOffText, 	settings.UiVolume == SbQualityLevel.OFF, false );
    UiManager.SetUiToggleButton( UiVolumeLowForeground,	UiVolumeLowText, 	settings.UiVolume == SbQualityLevel.LOW, false );
    UiManager.SetUiToggleButton( UiVolumeMidForeground,	UiVolumeMidText, 	settings.UiVolume == SbQualityLevel.MID, false );
    UiManager.SetUiToggleButton( UiVolumeMaxForeground,	UiVolumeMaxText, 	settings.UiVolume == SbQualityLevel.MAX, false );

    UiManager.SetUiToggleButton( GameVolumeOffForeground,	GameVolumeOffText, 	settings.GameVolume == SbQualityLevel.OFF, false );
    UiManager.SetUiToggleButton( GameVolumeLowForeground,	GameVolumeLowText, 	settings.GameVolume == SbQualityLevel.LOW, false );
    UiManager.SetUiToggleButton( GameVolumeMidForeground,	GameVolumeMidText, 	settings.GameVolume == SbQualityLevel.MID, false );
    UiManager.SetUiToggleButton( GameVolumeMaxForeground,	GameVolumeMaxText, 	settings.GameVolume == SbQualityLevel.MAX, false );

    UiManager.SetUiToggleButton( ChatVolumeOffForeground,	ChatVolumeOffText, 	settings.ChatVolume == SbQualityLevel.OFF, false );
    UiManager.SetUiToggleButton( ChatVolumeLowForeground,	ChatVolumeLowText, 	settings.ChatVolume == SbQualityLevel.LOW, false );
    UiManager.SetUiToggleButton( ChatVolumeMidForeground,	ChatVolumeMidText, 	settings.ChatVolume == SbQualityLevel.MID, false );
    UiManager.SetUiToggleButton( ChatVolumeMaxForeground,	ChatVolumeMaxText, 	settings.ChatVolume == SbQualityLevel.MAX, false );
	}



  /// <summary>
  /// Hides this panel before showing SettingsPanel, so the player goes back to the parent settings
  /// screen.
  /// </summary>
  public void OnClick_GoBackToSettings()
  {
    Hide();
    PanelManager.ShowPanel<SettingsPanel>();
  }


  /// <summary>
  /// Inspector-wired handlers, one per channel and level. Each only forwards a fixed SbQualityLevel
  /// to that channel's setter.
  /// </summary>
  public void OnClick_SetMusicOFF() { SetMusicVolume( SbQualityLevel.OFF ); }
  public void OnClick_SetMusicLOW() { SetMusicVolume( SbQualityLevel.LOW ); }
  public void OnClick_SetMusicMID() { SetMusicVolume( SbQualityLevel.MID ); }
  public void OnClick_SetMusicMAX() { SetMusicVolume( SbQualityLevel.MAX ); }

  public void OnClick_SetAmbientOFF() { SetAmbientVolume( SbQualityLevel.OFF ); }
  public void OnClick_SetAmbientLOW() { SetAmbientVolume( SbQualityLevel.LOW ); }
  public void OnClick_SetAmbientMID() { SetAmbientVolume( SbQualityLevel.MID ); }
  public void OnClick_SetAmbientMAX() { SetAmbientVolume( SbQualityLevel.MAX ); }

  public void OnClick_SetUiOFF() { SetUiVolume( SbQualityLevel.OFF ); }
  public void OnClick_SetUiLOW() { SetUiVolume( SbQualityLevel.LOW ); }
  public void OnClick_SetUiMID() { SetUiVolume( SbQualityLevel.MID ); }
  public void OnClick_SetUiMAX() { SetUiVolume( SbQualityLevel.MAX ); }

  public void OnClick_SetGameOFF() { SetGameVolume( SbQualityLevel.OFF ); }
  public void OnClick_SetGameLOW() { SetGameVolume( SbQualityLevel.LOW ); }
  public void OnClick_SetGameMID() { SetGameVolume( SbQualityLevel.MID ); }
  public void OnClick_SetGameMAX() { SetGameVolume( SbQualityLevel.MAX ); }

  public void OnClick_SetChatOFF() { SetChatVolume( SbQualityLevel.OFF ); }
  public void OnClick_SetChatLOW() { SetChatVolume( SbQualityLevel.LOW ); }
  public void OnClick_SetChatMID() { SetChatVolume( SbQualityLevel.MID ); }
  public void OnClick_SetChatMAX() { SetChatVolume( SbQualityLevel.MAX ); }




  /// <summary>
  /// Each channel setter follows the same steps: fetch the config, stop on null or an unchanged
  /// value, assign, then save. Because of the unchanged check, clicking the level that is already
  /// selected neither writes nor saves the config.
  /// </summary>
  public void SetMusicVolume( SbQualityLevel value )
  {
		SoundConfig settings = SbConfigManager.GetSound();
    if ( settings == null || settings.MusicVolume == value ) return;
		// This only changes the config object; ApplyChanges below writes it to storage.
		settings.MusicVolume = value;
    ApplyChanges();
  }


  /// <summary>
  /// Same steps as SetMusicVolume, for the ambient channel.
  /// </summary>
  public void SetAmbientVolume( SbQualityLevel value )
  {
		SoundConfig settings = SbConfigManager.GetSound();
    if ( settings == null || settings.AmbientVolume == value ) return;
		settings.AmbientVolume = value;
    ApplyChanges();
  }


  public void SetUiVolume( SbQualityLevel value )
  {
		SoundConfig settings = SbConfigManager.GetSound();
    if ( settings == null || settings.UiVolume == value ) return;
		settings.UiVolume = value;
    ApplyChanges();
  }


  /// <summary>
  /// Same steps for the game channel. The chat setter below works the same way.
  /// </summary>
  public void SetGameVolume( SbQualityLevel value )
  {
		SoundConfig settings = SbConfigManager.GetSound();
    if ( settings == null || settings.GameVolume == value ) return;
		settings.GameVolume = value;
    ApplyChanges();
  }


  public void SetChatVolume( SbQualityLevel value )
  {
		SoundConfig settings = SbConfigManager.GetSound();
    if ( settings == null || settings.ChatVolume == value ) return;
		settings.ChatVolume = value;
    ApplyChanges();
  }


  /// <summary>
  /// Saves the whole config through SbConfigManager. It is static and reads no panel state, so
  /// every channel setter can share it.
  /// </summary>
  private static void ApplyChanges()
  {
    SbConfigManager.Save();
  }
}

/*
 * Shows and flips the gameplay options on a settings screen. Each frame, OnPanelUpdate re-reads
 * the options and repaints their toggles, so the click handlers only change the stored value and
 * never touch the UI. Options kept on the logged-in player's settings are flipped in memory, sent
 * with DoSaveSettings, and need a login. Options kept in the local client config are flipped and
 * written with SbConfigManager.Save, with no login check. Escape and the back button both hide
 * this panel and reopen SettingsPanel.
 */
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Client;
using ThePit.Logic.Players;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class SettingsGameplayPanel : DirePanelBase
{
	public GameObject BloodEffectsToggle;

	public TextMeshProUGUI IgnoreGuildInvitesText;

	public Image IgnoreGuildInvitesForeground;

	public TextMeshProUGUI ProfanityFilterText;

	public Image ProfanityFilterForeground;

	public TextMeshProUGUI ChatTimestampsText;

	public Image ChatTimestampsForeground;

	public TextMeshProUGUI CameraSnapbackText;

	public Image CameraSnapbackForeground;

	public TextMeshProUGUI AutoJoinBattlesText;

	public Image AutoJoinBattlesForeground;

	public TextMeshProUGUI BloodEffectsText;

	public Image BloodEffectsForeground;

	public TextMeshProUGUI ShowHealthBarText;

	public Image ShowHealthBarForeground;

	public TextMeshProUGUI ShowShotClockText;

	public Image ShowShotClockForeground;

	public TextMeshProUGUI HideGuildTerritoryText;

	public Image HideGuildTerritoryForeground;

	public TextMeshProUGUI OfflineAiText;

	public Image OfflineAiForeground;

	public TextMeshProUGUI FullCombatLogText;

	public Image FullCombatLogForeground;

	internal override void OnEscapePressed()
	{
		OnClick_GoBackToSettings();
	}

	protected override void OnPanelAwake()
	{
	}

	protected override void OnPanelStart()
	{
	}

	protected override void OnPanelDestroy()
	{
	}

	protected override void OnPanelShow()
	{
	}

	protected override void OnPanelHide()
	{
	}

	protected override void OnPanelUpdate()
	{
		// This runs every frame. With no player, each player-backed row shows off, because every
		// condition starts with a null check.
		PitPlayer myPlayer = ClientManager.MyPlayer;
		PlayerSettings playerSettings = myPlayer?.Settings;
		// Guild invite state lives on the player itself, not in Settings, and is changed through a
		// client request rather than a local flip. This row therefore follows whatever the player
		// object currently reports.
		UiManager.SetUiToggleButton(IgnoreGuildInvitesForeground, IgnoreGuildInvitesText, myPlayer != null && myPlayer.IgnoreGuildInvites, true);
		UiManager.SetUiToggleButton(ProfanityFilterForeground, ProfanityFilterText, playerSettings != null && playerSettings.ProfanityFilter);
		UiManager.SetUiToggleButton(OfflineAiForeground, OfflineAiText, playerSettings != null && playerSettings.OfflineAi);
		UiManager.SetUiToggleButton(FullCombatLogForeground, FullCombatLogText, playerSettings != null && playerSettings.FullLogEvents);
		UiManager.SetUiToggleButton(ChatTimestampsForeground, ChatTimestampsText, playerSettings != null && playerSettings.ChatTimestamps);
		UiManager.SetUiToggleButton(CameraSnapbackForeground, CameraSnapbackText, playerSettings != null && playerSettings.DungeonCameraSnapback);
		UiManager.SetUiToggleButton(AutoJoinBattlesForeground, AutoJoinBattlesText, playerSettings != null && playerSettings.AutoJoinBattles);
		// The rows below come from the local client config, which exists whether or not anyone is
		// logged in.
		ClientConfig config = SbConfigManager.GetConfig();
		UiManager.SetUiToggleButton(ShowHealthBarForeground, ShowHealthBarText, config != null && config.ShowHealthBarText);
		UiManager.SetUiToggleButton(ShowShotClockForeground, ShowShotClockText, config != null && config.ShowShotClock);
		UiManager.SetUiToggleButton(HideGuildTerritoryForeground, HideGuildTerritoryText, config != null && config.HideGuildTerritory);
		// The blood effects row is shown on any non-iOS device. On iOS it appears only once the
		// stored login count is above 2, so 3 logins show it and 2 hide it.
		if (!SbConfigManager.IS_iOS || SbConfigManager.GetTotalLogins() > 2L)
		{
			SbBehaviour.Enable(BloodEffectsToggle, false);
			QualityConfig qualityConfig = config?.Quality;
			// The config stores the negative flag NoBloodEffects, so the toggle shows on when that
			// flag is false.
			UiManager.SetUiToggleButton(BloodEffectsForeground, BloodEffectsText, qualityConfig != null && !qualityConfig.NoBloodEffects, true);
		}
		else
		{
			SbBehaviour.Disable(BloodEffectsToggle);
		}
	}

	public void OnClick_ClearHidePopups()
	{
		ClientConfig config = SbConfigManager.GetConfig();
		// It writes only when at least one popup tag is stored, so an empty list causes no save.
		if (config != null && config.HiddenPopups.Count > 0)
		{
			// Replacing the tag array with an empty one lets every hidden popup appear again.
			config.HiddenPopups.Tags = new string[0];
			SbConfigManager.Save();
		}
	}

	public void OnClick_GoBackToSettings()
	{
		Hide();
		PanelManager.ShowPanel<SettingsPanel>();
	}

	public void OnClick_ToggleIgnoreGuildInvites()
	{
		IPitClient client = ClientManager.Client;
		if (client != null && client.MyPlayer != null)
		{
			// This only sends the request. The row changes once MyPlayer.IgnoreGuildInvites
			// changes, which OnPanelUpdate picks up on a later frame.
			client.DoGuildToggleSeeInvites();
		}
		else
		{
			// Without a client or a logged-in player, nothing is changed and a must-login message
			// is shown instead.
			UiManager.ShowMustLogin();
		}
	}

	public void OnClick_ToggleFilterProfanity()
	{
		IPitClient client = ClientManager.Client;
		if (client != null && client.MyPlayer != null)
		{
			// The value is flipped on the local player settings first, then DoSaveSettings is
			// called. The four toggles below follow the same flip-then-save pattern and the same
			// login check.
			client.MyPlayer.Settings.ProfanityFilter = !client.MyPlayer.Settings.ProfanityFilter;
			client.DoSaveSettings();
		}
		else
		{
			UiManager.ShowMustLogin();
		}
	}

	public void OnClick_ToggleOfflineAi()
	{
		IPitClient client = ClientManager.Client;
		if (client != null && client.MyPlayer != null)
		{
			client.MyPlayer.Settings.OfflineAi = !client.MyPlayer.Settings.OfflineAi;
			client.DoSaveSettings();
		}
		else
		{
			UiManager.ShowMustLogin();
		}
	}

	public void OnClick_ToggleFullCombatLog()
	{
		IPitClient client = ClientManager.Client;
		if (client != null && client.MyPlayer != null)
		{
			client.MyPlayer.Settings.FullLogEvents = !client.MyPlayer.Settings.FullLogEvents;
			client.DoSaveSettings();
		}
		else
		{
			UiManager.ShowMustLogin();
		}
	}

	public void OnClick_ToggleChatTimestamps()
	{
		IPitClient client = ClientManager.Client;
		if (client != null && client.MyPlayer != null)
		{
			client.MyPlayer.Settings.ChatTimestamps = !client.MyPlayer.Settings.ChatTimestamps;
			client.DoSaveSettings();
		}
		else
		{
			UiManager.ShowMustLogin();
		}
	}

	public void OnClick_ToggleDungeonCameraSnapback()
	{
		IPitClient client = ClientManager.Client;
		if (client != null && client.MyPlayer != null)
		{
			client.MyPlayer.Settings.DungeonCameraSnapback = !client.MyPlayer.Settings.DungeonCameraSnapback;
			client.DoSaveSettings();
		}
		else
		{
			UiManager.ShowMustLogin();
		}
	}

	public void OnClick_ToggleAutoJoinBattles()
	{
		IPitClient client = ClientManager.Client;
		if (client != null && client.MyPlayer != null)
		{
			client.MyPlayer.Settings.AutoJoinBattles = !client.MyPlayer.Settings.AutoJoinBattles;
			client.DoSaveSettings();
		}
		else
		{
			UiManager.ShowMustLogin();
		}
	}

	public void OnClick_ToggleBloodEffects()
	{
		QualityConfig quality = SbConfigManager.GetQuality();
		// This flips the negative flag, so a click while blood is shown sets NoBloodEffects to
		// true and the row turns off on the next frame.
		quality.NoBloodEffects = !quality.NoBloodEffects;
		SbConfigManager.Save();
	}

	public void OnClick_ToggleShowHealthBarText()
	{
		ClientConfig config = SbConfigManager.GetConfig();
		// This is a local-only option: it is flipped on the shared client config and saved at
		// once, with no login needed. The next two toggles work the same way.
		config.ShowHealthBarText = !config.ShowHealthBarText;
		SbConfigManager.Save();
	}

	public void OnClick_ToggleShowShotClock()
	{
		ClientConfig config = SbConfigManager.GetConfig();
		config.ShowShotClock = !config.ShowShotClock;
		SbConfigManager.Save();
	}

	public void OnClick_ToggleHideGuildTerritory()
	{
		ClientConfig config = SbConfigManager.GetConfig();
		config.HideGuildTerritory = !config.HideGuildTerritory;
		SbConfigManager.Save();
	}
}

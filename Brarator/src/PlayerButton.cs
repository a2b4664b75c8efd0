/*
 * Shows one player's name, title, guild, level, status icons and one action button in a list row,
 * and passes the row's button clicks on to the UI managers. Set stores the player, the click
 * callback and the inspect flag. Update then rebuilds every field from the stored player. If there
 * is no player, or the player has not loaded, Update clears the row instead. Unity calls Update
 * each frame while the component is enabled, so Set calls it directly only when the caller is not
 * already on the update thread. OnDisable drops the stored player and callback, so a row that is
 * enabled again needs a new Set.
 */
using Brarator.Unity;
using System;
using TMPro;
using ThePit.Logic;
using ThePit.Logic.Players;
using UnityEngine;
using UnityEngine.UI;

public class PlayerButton : SbBehaviour
{
	public TextMeshProUGUI PlayerNameText;
	public TextMeshProUGUI PlayerTitleText;
	public TextMeshProUGUI GuildText;
	public TextMeshProUGUI LevelRankText;
	public Image GuildRankIcon;

	public GameObject OnlineIcon;
	public GameObject PvPIcon;
	public GameObject InCombatIcon;
	public GameObject SuperUserIcon;

	public GameObject InspectButton;
	public GameObject ChatButton;
	public GameObject MailButton;
	public GameObject PinnedGraphic;

	public Image Portrait;

	private PitPlayer             _player;
	private Action<PitPlayer>     _onClickCallback;
	private bool _showInspectButton;

	/// <summary>
	/// Blanks all four texts and hides every icon, action button and the pin graphic; the portrait
	/// and the guild rank icon keep their last values.
	/// </summary>
	private void Clear()
	{
		PlayerNameText.text  = string.Empty;
		PlayerTitleText.text = string.Empty;
		GuildText.text = string.Empty;
		LevelRankText.text = string.Empty;

		OnlineIcon.Disable();

		PvPIcon.Disable();

		InCombatIcon.Disable();

		SuperUserIcon.Disable();

		InspectButton.Disable();
		ChatButton.Disable();
		MailButton.Disable();
		PinnedGraphic.Disable();
	}

	private void Awake()
	{
		Clear();
	}

	private void OnDisable()
	{
		_onClickCallback = null;
		_player          = null;
	}

	public void Set(PitPlayer player, Action<PitPlayer> onClickCallback, bool showInspectButton, bool isUpdateThread)
	{
		Enable();

		_player          = player;
		_onClickCallback = onClickCallback;
		_showInspectButton = showInspectButton;

		// When isUpdateThread is false, the row is filled at once instead of waiting for the next
		// frame's Update.
		if (!isUpdateThread)
		{
			Update();
		}
	}

	private void Update()
	{
		if (_player == null || !_player.IsLoaded)
		{
			Clear();
			return;
		}

		OnlineIcon.SetEnabled(_player.OnlineStatus.IsOnline);
		PvPIcon.SetEnabled(_player.PvP);
		InCombatIcon.SetEnabled(_player.BattleStatus.InBattle);
		SuperUserIcon.SetEnabled(_player.StaffMember);
		// A pin order above zero means pinned; OnClick_Pin writes zero to unpin.
		PinnedGraphic.SetEnabled(_player.PinnedOrder > 0);

		// Only one of inspect, chat and mail is shown: inspect when requested, otherwise chat for
		// an online player and mail for an offline one.
		if (_showInspectButton)
		{
			InspectButton.Enable();
			ChatButton.Disable();
			MailButton.Disable();
		}
		else if (_player.OnlineStatus.IsOnline)
		{
			InspectButton.Disable();
			ChatButton.Enable();
			MailButton.Disable();
		}
		else
		{
			InspectButton.Disable();
			ChatButton.Disable();
			MailButton.Enable();
		}

		PlayerNameText.text  = _player.Name;
		PlayerTitleText.text = _player.MyTitle;

		Portrait.sprite = DirePortraitManager.Get(_player);

		// Without a guild, the level line has no rank, e.g. "Level 12", and the rank icon is
		// hidden; with a guild it reads "Level 12 - " followed by the rank.
		if (_player.Guild == null)
		{
			GuildText.text = "- No Guild -";
			GuildText.color = UiManager.Instance.UiForegroundTogglesOff;
			LevelRankText.text = "Level " + _player.Level;
			GuildRankIcon.gameObject.Disable();
		}
		else
		{
			GuildText.text = "<" + _player.Guild.Name + ">";
			GuildText.color = UiManager.GetColor(_player.Guild);
			LevelRankText.text = "Level " + _player.Level + " - " + _player.GuildRank;
			GuildRankIcon.sprite = DireSpriteManager.Get(_player.GuildRank);
			GuildRankIcon.gameObject.Enable();
		}
	}

	public void OnClick()
	{
		_onClickCallback?.Invoke(_player);
	}

	public void OnClick_Inspect()
	{
		UiManager.Inspect(_player);
	}

	public void OnClick_Chat()
	{
		UiManager.BeginPrivateChat(_player);
	}

	public void OnClick_Mail()
	{
		PanelManager.ShowPanel<CreateMailPanel>().Set(_player);
	}

	public void OnClick_Pin()
	{
		// Toggles pinning: an unpinned player (order zero or below) takes the next pin sort value,
		// and a pinned one is reset to zero.
		_player.PinnedOrder = _player.PinnedOrder <= 0 ? PitConstants.GetNextPinSortValue() : 0;
	}
}

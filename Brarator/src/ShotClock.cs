/*
 * Each frame shows the active fighter's remaining shot clock. The text is blanked when there is no
 * client, battle or own player, when the fighter is AI-controlled or cannot act, or when the clock
 * is 1 or below. Colors separate the local player's fighter from others, and low time from normal
 * time.
 */
using Brarator.Unity;
using TMPro;
using UnityEngine;

public class ShotClock : SbBehaviour
{
	public TextMeshProUGUI Text;

	public Color MyClockNormalColor;
	public Color EnemyClockNormalColor;
	public Color MyClockLowColor;
	public Color EnemyClockLowColor;

	private void Update()
	{
		var client = ClientManager.Client;

		if (client == null)
		{
			Text.text = string.Empty;
			return;
		}

		var battle = client.MyBattle;

		if (battle == null)
		{
			Text.text = string.Empty;
			return;
		}

		var player = client.MyPlayer;

		if (player == null)
		{
			Text.text = string.Empty;
			return;
		}

		var activeFighter = battle.ActiveFighter;

		if (activeFighter == null || activeFighter.ShotClock <= 1 || activeFighter.IsAiControlled || !activeFighter.CanTakeAction)
		{
			Text.text = string.Empty;
			return;
		}

		var config = SbConfigManager.GetConfig();
		var shotClock = activeFighter.ShotClock;
		// The fighter counts as the player's own when the local player owns it or controls it.
		var isMe = activeFighter.MyOwner == player || activeFighter.Controller == player;

		// With the config option off, the clock shows only at 90 or less for the player's own
		// fighter and at 60 or less for others.
		if (!config.ShowShotClock)
		{
			if (shotClock > 90 || (!isMe && shotClock > 60))
			{
				Text.text = string.Empty;
				return;
			}
		}
	
		// Below 60 the clock shows plain seconds in the low color; otherwise it shows minutes and
		// seconds, e.g. 125 gives "2:05".
		if (shotClock < 60)
		{
			Text.text = shotClock.ToString("#0");
			Text.color = isMe ? MyClockLowColor : EnemyClockLowColor;
		}
		else
		{
			Text.text = (shotClock / 60).ToString("#0") + ":" + (shotClock % 60).ToString("00");
			Text.color = isMe ? MyClockNormalColor : EnemyClockNormalColor;
		}
	}
}

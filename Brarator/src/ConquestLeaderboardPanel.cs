/*
 * Shows the guild conquest leaderboard. It refreshes at once when shown and then on every 60th
 * frame. Each refresh ranks non-AI guilds holding tiles by tile count and writes the rank into
 * each guild's TempRank. It then fills one pooled row per guild with that guild's share of all
 * captured tiles and of the silvers prize. _buttonIndex is the pool cursor shared by GetNextButton
 * and the trailing loop that disables unused rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Brarator.Unity;
using ThePit.Logic.Client;
using ThePit.Logic.Guilds;
using ThePit.Logic.Players;

public class ConquestLeaderboardPanel : DirePanelBase
{
    public TextMeshProUGUI TotalPrizeText;
    public TextMeshProUGUI NextPayoutText;
    public TextMeshProUGUI TotalPointsText;
    public LeaderboardButton LeaderboardButtonPrefab;
    public ScrollRect ListScroll;
    public GameObject ListContainer;

    private readonly List<LeaderboardButton> _buttons = new List<LeaderboardButton>();
    private bool _forceRefresh;
    private int _buttonIndex;

    protected override void OnPanelAwake()
    {
        TotalPrizeText.text = string.Empty;
        NextPayoutText.text = string.Empty;
        TotalPointsText.text = string.Empty;
    }

    protected override void OnPanelStart()
    {
    }

    protected override void OnPanelDestroy()
    {
    }

    protected override void OnPanelShow()
    {
        _forceRefresh = true;
        ListScroll.verticalNormalizedPosition = 1;
    }

    protected override void OnPanelHide()
    {
    }

    protected override void OnPanelUpdate()
    {
        IPitClient client = ClientManager.Client;
        if (client == null)
        {
            Hide();
            return;
        }

        PitPlayer myPlayer = client.MyPlayer;
        if (myPlayer == null || !myPlayer.IsLoaded)
        {
            Hide();
            return;
        }

        // Without a forced refresh, frame 120 refreshes while frames 121 to 179 return here.
        if (!_forceRefresh && (Time.frameCount % 60) != 0)
        {
            return;
        }

        _forceRefresh = false;
        _buttonIndex = 0;
        // Shown with one decimal; the value turns negative once the prize time has passed.
        double minutes = (client.ConquestPrizeTimeUtc - DateTime.UtcNow).TotalMinutes;
        NextPayoutText.text = "Next Payout in " + minutes.ToString("0.0") + " Minutes";
        PitGuild myGuild = myPlayer.Guild;
        if (myGuild != null)
        {
            // The player's guild is marked -1 first, so if it has dropped out of the ranking it
            // does not keep an old rank.
            myGuild.Conquest.TempRank = -1;
        }

        PitGuild[] guilds = GetGuilds(client).ToArray();
        int totalTiles = guilds.Sum(o => o.Conquest.TileCount);
        Color32 myGuildColor = UiManager.Instance.GuildSelf;
        Color32 otherGuildColor = UiManager.Instance.GuildOther;
        int totalSilvers = client.ConquestPrizeGuildSilvers;
        foreach (PitGuild guild in guilds)
        {
            SetButton(GetNextButton(),
                guild,
                guild == myGuild ? myGuildColor : otherGuildColor,
                totalTiles,
                totalSilvers);
        }

        TotalPrizeText.text = totalSilvers.ToString("#,0") + " Guild Silvers Prize";
        TotalPointsText.text = totalTiles.ToString("#,0") + " Total Captured Tiles";
        while (_buttonIndex < _buttons.Count)
        {
            _buttons[_buttonIndex].Disable();
            _buttonIndex++;
        }
    }

    private LeaderboardButton GetNextButton()
    {
        while (_buttons.Count <= _buttonIndex)
        {
            LeaderboardButton button = Instantiate(LeaderboardButtonPrefab);
            button.transform.SetParent(ListContainer.transform, false);
            _buttons.Add(button);
        }

        LeaderboardButton result = _buttons[_buttonIndex];
        _buttonIndex++;
        return result;
    }

    private static void SetButton(LeaderboardButton button, PitGuild guild, Color32 titleColor, int totalPoints, int totalSilvers)
    {
        int guildTiles = guild.Conquest.TileCount;
        // Integer division truncates: 7 of 30 tiles gives 700 / 30 = 23%, and a 1,000 silver prize
        // then gives 230. A zero tile total yields 0% instead of dividing by zero.
        int percentage = totalPoints <= 0 ? 0 : (((guildTiles * 100) / totalPoints));
        int guildPrize = (totalSilvers * percentage) / 100;
        button.Set(guild.Conquest.TempRank,
            "<" + guild.Name + ">",
            titleColor,
            guildTiles + " Captured Tiles (" + percentage + "% Victory)",
            guildPrize == 1 ? "1 Silvers Prize" : guildPrize.ToString("#,0") + " Silvers Prize",
            delegate(object state)
            {
                UiManager.Inspect((PitGuild)state);
            }, guild);
    }

    private static IEnumerable<PitGuild> GetGuilds(IPitClient client)
    {
        PitGuild[] result = client.Guilds.Values
            .Where(o => !o.IsAI && o.Conquest.TileCount > 0)
            .OrderByDescending(o => o.Conquest.TileCount)
            .ToArray();
        for (int i = 0; i < result.Length; ++i)
        {
            // Ranks are 1-based in descending tile order.
            result[i].Conquest.TempRank = i + 1;
        }

        return result;
    }
}

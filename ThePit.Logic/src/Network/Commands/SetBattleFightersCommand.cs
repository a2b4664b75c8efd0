/*
 * Replaces the fighter line-up of the client's current battle and says which fighter acts now, on
 * what shot clock and under which controller. Set snapshots a PitBattle into per-fighter
 * FighterInstanceData records. Serialize writes those records after a one-byte count. Execute
 * needs the client to already have a battle. It clears old instances, turns the records into
 * fighters, works out the local player's team and hands everything to SetCurrentFighters.
 */
using System.Linq;
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using ThePit.Logic.Players;
using System;
using ThePit.Logic.Battles;
using ThePit.Logic.Events;
using ThePit.Logic.Items;
using ThePit.Logic.Guilds;
using ThePit.Logic.Crafting;

namespace ThePit.Logic.Network.Commands;

public class SetBattleFightersCommand : ServerCommand
{
    public int ActiveFighterId = int.MinValue;
    public int ActiveFighterShotClock;
    public int ActiveFighterControllerId;
    public byte FighterCount;
    public FighterInstanceData[] Fighters;

    public override byte TypeIdentityByte => 87;

    /// <summary>
    /// 13 covers the three ints and the count byte; each fighter record then adds its fixed
    /// BYTE_COUNT.
    /// </summary>
    protected override int GetCacheBufferSize() => 13 + Fighters.Length * FighterInstanceData.BYTE_COUNT;

    public void Set(PitBattle battle)
    {
        Cache = null;
        // The battle must have an active fighter with a controller here, since both are
        // dereferenced.
        var activeFighter = battle.ActiveFighter;
        ActiveFighterId = activeFighter.Id;
        ActiveFighterShotClock = activeFighter.ShotClock;
        ActiveFighterControllerId = activeFighter.Controller.Id;
        Fighters = battle.Fighters.Values.Select(o => o.GetInstanceData()).ToArray();
        // The count travels as a byte, so the list must stay at or below 255 for Deserialize to
        // read back the same number of records.
        FighterCount = (byte) Fighters.Length;
    }

    public override void Serialize(IBinaryBuffer data)
    {
        data.Write(ActiveFighterId);
        data.Write(ActiveFighterShotClock);
        data.Write(ActiveFighterControllerId);
        data.Write(FighterCount);
        foreach (var fighterData in Fighters)
        {
            fighterData.Serialize(data);
        }
    }

    public override void Deserialize(IBinaryBuffer data)
    {
        ActiveFighterId = data.GetInt();
        ActiveFighterShotClock = data.GetInt();
        ActiveFighterControllerId = data.GetInt();
        FighterCount = data.GetByte();
        Fighters = new FighterInstanceData[FighterCount];
        for (var i = 0; i < FighterCount; i++)
        {
            var fighterData = new FighterInstanceData();
            fighterData.Deserialize(data);
            Fighters[i] = fighterData;
        }
    }

    public override void Execute(IPitClient client)
    {
        var battle = client.MyBattle;
        if (battle == null)
        {
            throw new Exception("Battle was NULL");
        }
        // Every known fighter loses its instance before the new records are applied, so no
        // instance from an earlier line-up stays attached unless the new data sets it again.
        foreach (var fighter in client.Fighters.Values)
        {
            fighter.Instance = null;
        }
        var activeController = client.Players.Get(ActiveFighterControllerId);
        // Unlike the create commands, there is no int.MinValue check here: any controller id the
        // client lacks becomes a placeholder player.
        if (activeController == null)
        {
            activeController = new PitPlayer(false)
            {
                Id = ActiveFighterControllerId,
                Name = "?LOADING?"
            };
            client.Players.Add(activeController);
        }
        var fighters = Fighters.Select(o => o.Create(client, battle)).ToList();
        var myPlayer = client.MyPlayer;
        // The team of the first fighter that the local player controls becomes the battle's team;
        // if there is none, MyTeamId keeps its previous value.
        var fighterInstance = fighters.FirstOrDefault(o => o.Controller == myPlayer);
        if (fighterInstance != null)
        {
            battle.MyTeamId = fighterInstance.TeamId;
        }
        battle.SetCurrentFighters(fighters, ActiveFighterId, ActiveFighterShotClock, activeController);
    }
}

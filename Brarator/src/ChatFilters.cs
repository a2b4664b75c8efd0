/*
 * Holds per-channel visibility flags for the chat log, one bool for every ChatFilterType except
 * Debug. IsVisible reads the flag that matches a type, and Set(type, value) writes it. Set(type)
 * instead overwrites all twelve flags with a preset chosen from the type, and Invert copies the
 * negation of another instance. The Map type is stored in the Dungeon flag. Unknown enum values
 * throw EnumValueException from IsVisible and from Set(type, value).
 */
using System;
using UnityEngine;
using ThePit.Logic;
using NUtility.Shared;

/// <summary>
/// Every flag defaults to true, so a fresh instance shows every type except Debug.
/// </summary>
[Serializable]
public class ChatFilters
{
    public bool Server = true;
    public bool World = true;
    public bool Dungeon = true;
    public bool Guild = true;
    public bool Market = true;
    public bool Battle = true;
    public bool Team = true;
    public bool MinorEvent = true;
    public bool MajorEvent = true;
    public bool Private = true;
    public bool DungeonEvent = true;
    public bool BattleEvent = true;

    /// <summary>
    /// Each flag becomes the opposite of the matching flag on other, which is only read. Passing
    /// this same instance flips it in place.
    /// </summary>
    public void Invert(ChatFilters other)
    {
        Server = !other.Server;
        World = !other.World;
        Dungeon = !other.Dungeon;
        Guild = !other.Guild;
        Market = !other.Market;
        Battle = !other.Battle;
        Team = !other.Team;
        MinorEvent = !other.MinorEvent;
        MajorEvent = !other.MajorEvent;
        Private = !other.Private;
        DungeonEvent = !other.DungeonEvent;
        BattleEvent = !other.BattleEvent;
    }

    /// <summary>
    /// Applies a preset. World, Map, Guild and Market each get a preset that shows their own
    /// channel. Battle and Team share one preset that shows both. Every other type, the event types
    /// included, resets all flags to on.
    /// </summary>
    public void Set(ChatFilterType filter)
    {
        switch (filter)
        {
            case ChatFilterType.World:
                FilterWorld();
                break;

            case ChatFilterType.Map:
                FilterDungeon();
                break;

            case ChatFilterType.Guild:
                FilterGuild();
                break;

            case ChatFilterType.Market:
                FilterMarket();
                break;

            case ChatFilterType.Battle:
            case ChatFilterType.Team:
                FilterBattle();
                break;

            default:
                FilterEventLog();
                break;
        }
    }

    /// <summary>
    /// Turning every flag on leaves Debug as the only hidden type.
    /// </summary>
    public void FilterEventLog()
    {
        Server = true;
        World = true;
        Dungeon = true;
        Guild = true;
        Market = true;
        Battle = true;
        Team = true;
        MinorEvent = true;
        MajorEvent = true;
        Private = true;
        DungeonEvent = true;
        BattleEvent = true;
    }

    /// <summary>
    /// The channel presets share a pattern: Server, MajorEvent and Private stay on, the named
    /// channel is on, and the other channels plus MinorEvent, DungeonEvent and BattleEvent are off.
    /// </summary>
    public void FilterWorld()
    {
        Server = true;
        World = true;
        Dungeon = false;
        Guild = false;
        Market = false;
        Battle = false;
        Team = false;
        MinorEvent = false;
        MajorEvent = true;
        Private = true;
        DungeonEvent = false;
        BattleEvent = false;
    }

    /// <summary>
    /// The Dungeon flag here is the one that IsVisible consults for Map messages.
    /// </summary>
    public void FilterDungeon()
    {
        Server = true;
        World = false;
        Dungeon = true;
        Guild = false;
        Market = false;
        Battle = false;
        Team = false;
        MinorEvent = false;
        MajorEvent = true;
        Private = true;
        DungeonEvent = false;
        BattleEvent = false;
    }

    public void FilterGuild()
    {
        Server = true;
        World = false;
        Dungeon = false;
        Guild = true;
        Market = false;
        Battle = false;
        Team = false;
        MinorEvent = false;
        MajorEvent = true;
        Private = true;
        DungeonEvent = false;
        BattleEvent = false;
    }

    public void FilterMarket()
    {
        Server = true;
        World = false;
        Dungeon = false;
        Guild = false;
        Market = true;
        Battle = false;
        Team = false;
        MinorEvent = false;
        MajorEvent = true;
        Private = true;
        DungeonEvent = false;
        BattleEvent = false;
    }

    /// <summary>
    /// This is the only preset that enables two channels, Battle and Team.
    /// </summary>
    public void FilterBattle()
    {
        Server = true;
        World = false;
        Dungeon = false;
        Guild = false;
        Market = false;
        Battle = true;
        Team = true;
        MinorEvent = false;
        MajorEvent = true;
        Private = true;
        DungeonEvent = false;
        BattleEvent = false;
    }

    /// <summary>
    /// Example: after FilterGuild, IsVisible returns true for Guild, Server and Private and false
    /// for World or BattleEvent.
    /// </summary>
    public bool IsVisible(ChatFilterType filter)
    {
        switch (filter)
        {
            // A Debug event is never shown.
            case ChatFilterType.Debug:
                {
                    return false;
                }

            case ChatFilterType.Server:
                {
                    return Server;
                }

            case ChatFilterType.World:
                {
                    return World;
                }

            // Map messages are governed by the Dungeon flag, not by a flag of their own.
            case ChatFilterType.Map:
                {
                    return Dungeon;
                }

            case ChatFilterType.Guild:
                {
                    return Guild;
                }

            case ChatFilterType.Market:
                {
                    return Market;
                }

            case ChatFilterType.Battle:
                {
                    return Battle;
                }

            case ChatFilterType.Team:
                {
                    return Team;
                }

            case ChatFilterType.MinorEvent:
                {
                    return MinorEvent;
                }

            case ChatFilterType.MajorEvent:
                {
                    return MajorEvent;
                }

            case ChatFilterType.Private:
                {
                    return Private;
                }

            case ChatFilterType.BattleEvent:
                {
                    return BattleEvent;
                }

            case ChatFilterType.DungeonEvent:
                {
                    return DungeonEvent;
                }

            default:
                {
                    throw new EnumValueException();
                }
        }
    }

    /// <summary>
    /// Writes a single flag and leaves the rest alone, unlike Set(ChatFilterType), which replaces
    /// every flag with a preset.
    /// </summary>
    public void Set(ChatFilterType filter, bool value)
    {
        switch (filter)
        {
            // Setting Debug is ignored, since there is no flag for it.
            case ChatFilterType.Debug:
                {
                    break;
                }

            case ChatFilterType.Server:
                {
                    Server = value;
                    break;
                }

            case ChatFilterType.World:
                {
                    World = value;
                    break;
                }

            // Map writes the Dungeon flag, mirroring the mapping in IsVisible.
            case ChatFilterType.Map:
                {
                    Dungeon = value;
                    break;
                }

            case ChatFilterType.Guild:
                {
                    Guild = value;
                    break;
                }

            case ChatFilterType.Market:
                {
                    Market = value;
                    break;
                }

            case ChatFilterType.Battle:
                {
                    Battle = value;
                    break;
                }

            case ChatFilterType.Team:
                {
                    Team = value;
                    break;
                }

            case ChatFilterType.MinorEvent:
                {
                    MinorEvent = value;
                    break;
                }

            case ChatFilterType.MajorEvent:
                {
                    MajorEvent = value;
                    break;
                }

            case ChatFilterType.Private:
                {
                    Private = value;
                    break;
                }

            case ChatFilterType.BattleEvent:
                {
                    BattleEvent = value;
                    break;
                }

            case ChatFilterType.DungeonEvent:
                {
                    DungeonEvent = value;
                    break;
                }

            default:
                {
                    throw new EnumValueException();
                }
        }
    }
}

/*
 * Models a player's squad of fighters that sits in a dungeon at one node and is sent to clients as
 * network commands. Changing the player, dungeon, node, AI type or the other tracked fields calls
 * OnChanged only when the new value differs from the current one. The dungeon and node setters
 * also keep those objects' Squads collections in step, and the node may only be set once the
 * squad's dungeon matches it. Adding or removing a fighter updates the list and hash set together
 * and then recomputes MaxLevel and ContainsHero. Network commands are created once and reused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NUtility.Shared.Logging;
using NUtility.Shared.Network;
using ThePit.Logic.Fighters;
using ThePit.Logic.Guilds;
using ThePit.Logic.Items;
using ThePit.Logic.Network.Commands;
using ThePit.Logic.Players;

namespace ThePit.Logic.Dungeons {
  public class PitSquad : PitObject {
    public readonly SquadState State;
    public readonly SquadBattleStatus BattleStatus;

    public virtual bool IsFighting => State.IsFighting;
    public bool IsGuarding => State.IsGuarding;
    public bool IsDeleted { get; private set; }
    
    public string DisplayNameOverride = string.Empty;
    /// <summary>
    /// With AI type NULL the text is the chat link, followed by " of " and the guild's link when
    /// the player has a guild. Any other AI type appends that type in parentheses.
    /// </summary>
    public string BattleLogDisplayText => _aiType switch {
      FighterAiType.NULL => ChatLink + (_player.Guild == null ? string.Empty : " of " + _player.Guild.ChatLink),
      _ => ChatLink + " (" + _aiType + ")",
    };

    /// <summary>
    /// Only AI types whose underlying value is above zero count as AI.
    /// </summary>
    public bool IsAI => (int) _aiType > 0;
    public bool InBattle => BattleStatus.InBattle;
    
    public readonly PitSquadClientComponent Client;
    public readonly PitSquadServerComponent Server;
    public readonly bool IsServer;

    public DireFaction Faction => _player.Faction;
    public PitGuild Guild => _player.Guild;
    public PitPlayer Player {
      get => _player;
      set {
        if(_player == value) {
          return;
        }
        
        _player = value;
        OnChanged();
      }
    }

    public PitDungeon MyDungeon {
      get => _myDungeon;
      set {
        if(_myDungeon == value) {
          return;
        }

        // The squad leaves the old dungeon's Squads before it joins the new one. Setting null just
        // removes it.
        var oldDungeon = _myDungeon;
        _myDungeon = value;
        oldDungeon?.Squads.Remove(this);
        _myDungeon?.Squads.Add(this);
        RecalculateMaxLevel();
        OnChanged();
      }
    }
    public DungeonNode Node {
      get => _node;
      set {
        // This check runs before the equality check, so assigning a node from another dungeon
        // throws even if it is already the current node. Null is always accepted. Callers must set
        // MyDungeon first.
        if(value != null && value.Dungeon != _myDungeon) {
          throw new Exception("Moving into new dungeon but must set PitSquad.Dungeon FIRST!");
        }
        
        if(_node == value) {
          return;
        }
        
        var oldNode = _node;
        _node = value;
        oldNode?.Squads.Remove(this);
        _node?.Squads.Add(this);
        // Marks the cached set-node command as stale so GetSetNodeCommand refills it on its next
        // call.
        _refreshSetNode = true;
        OnChanged();
      }
    }

    public int FighterCount => _fightersList.Count;
    public IEnumerable<PitFighter> Fighters => _fightersList;
    public FighterAiType AiType {
      get => _aiType;
      set {
        if(_aiType == value) {
          return;
        }
        
        _aiType = value;
        OnChanged();
      }
    }
    public bool ContainsHero { get; private set; }
    public int MaxLevel { get; private set; }
    public RaceType LeaderRace {
      get => _leaderRace;
      set {
        if(_leaderRace == value) {
          return;
        }
        
        _leaderRace = value;
        OnChanged();
      }
    }
    public SexType LeaderSex {
      get => _leaderSex;
      set {
        if(_leaderSex == value) {
          return;
        }
        
        _leaderSex = value;
        OnChanged();
      }
    }

    public bool IsSkullReady {
      get => _isSkullReady;
      set {
        if(_isSkullReady == value) {
          return;
        }

        _isSkullReady = value;
        OnChanged();
      }
    }
    public byte CombatPriority {
      get => _combatPriority;
      set {
        if(_combatPriority == value) {
          return;
        }

        _combatPriority = value;
        OnChanged();
      }
    }
    public bool InvasionNpc {
      get => _invasionNpc;
      set {
        if(_invasionNpc == value) {
          return;
        }

        _invasionNpc = value;
        OnChanged();
      }
    }

    private PitDungeon _myDungeon;
    private FighterAiType _aiType;
    private PitPlayer _player;
    private DungeonNode _node;
    private RaceType _leaderRace;
    private SexType _leaderSex;
    private bool _isSkullReady;
    private byte _combatPriority;
    private bool _invasionNpc;
    /// <summary>
    /// The list keeps insertion order for GetFighter and Fighters. The hash set answers Contains
    /// and rejects duplicates. Only Add and Remove change them, and always both together.
    /// </summary>
    private readonly List<PitFighter> _fightersList = new();
    private readonly HashSet<PitFighter> _fightersHash = new();
    private CreateSquadCommand _command;
    private SetSquadNodeCommand _setNodeCommand;
    private SetSquadHiddenCommand _hideCommand;
    private ShowSquadMoveCommand[] _moveCommands;
    /// <summary>
    /// Starts true so the first GetSetNodeCommand call fills the command.
    /// </summary>
    private bool _refreshSetNode = true;

    /// <summary>
    /// Exactly one of Client and Server is created, depending on isServer, and the other stays
    /// null. That is why callers reach them through null-conditional access.
    /// </summary>
    public PitSquad(bool isServer) {
      IsServer = isServer;
      State = new SquadState(this);
      BattleStatus = new SquadBattleStatus(this);
      Client = IsServer ? null : new PitSquadClientComponent();
      Server = !IsServer ? null : new PitSquadServerComponent(this);
    }

    public bool GetCanSelect(PitPlayer oPlayer) {
      // True only for the owning player, while the squad is not deleted, sits in a dungeon and has
      // at least one fighter.
      return _player != null && _player == oPlayer && !IsDeleted && _myDungeon != null && _fightersHash.Count > 0;
    }
    /// <summary>
    /// The owner sees the override whenever it is set. Other players see it only when a client
    /// component exists with UseDisplayNameOverride on. On the server Client is null, so they get
    /// Name.
    /// </summary>
    public string GetDisplayName(PitPlayer myPlayer) {
      if(myPlayer == _player) {
        if(string.IsNullOrEmpty(DisplayNameOverride)) {
          return Name;
        } else {
          return DisplayNameOverride;
        }
      }
      if(Client is { UseDisplayNameOverride: true } && !string.IsNullOrEmpty(DisplayNameOverride)) {
        return DisplayNameOverride;
      }
      
      return Name;
    }
    public bool GetIsFollowing(PitPlayer player) {
      return State.FollowTarget is { } s && s.Player == player;
    }
    /// <summary>
    /// An out-of-range index returns null instead of throwing.
    /// </summary>
    public PitFighter GetFighter(int index) {
      if(index < 0 || index >= _fightersList.Count) {
        return null;
      }

      return _fightersList[index];
    }
    public bool Contains(PitFighter fighter) {
      return _fightersHash.Contains(fighter);
    }
    public bool HasFighterInLevelRange(int minLevel, int maxLevel) {
      return _fightersList.Any(o => o.Level >= minLevel && o.Level <= maxLevel);
    }
    public bool HasItemOutsideLevels(int minLevel, int maxLevel) {
      return _fightersList.Any(o => o.Equipment.HasItemOutsideLevels(minLevel, maxLevel));
    }
    public bool HasFighterOfType(FighterAiType type) {
      return _fightersList.Any(o => o.AiType == type);
    }
    public bool HasFighterOfType(FighterType type) {
      return _fightersList.Any(o => o.Type == type);
    }
    public float GetMoveTime(SquadMoveOption option) {
      // Staff members always move in 1 second, whatever the option or node.
      if(_player.StaffMember) {
        return 1;
      }

      if(_node == null) {
        return GetBaseMoveSpeedSeconds(option);
      }

      // On a node held by the player's guild, or in a dungeon owned by it, the node modifier drops
      // by 0.15. With MoveSpeedMod 1.0, a player squad and option None, that gives 0.85 × 1.8 =
      // 1.53 s instead of 1.8 s.
      if(_node.TerritoryGuild != null && _node.TerritoryGuild == _player.Guild || _node.Dungeon.Guild != null && _node.Dungeon.Guild == _player.Guild) {
        return (_node.MoveSpeedMod - 0.15f) * GetBaseMoveSpeedSeconds(option);
      }
      return _node.MoveSpeedMod * GetBaseMoveSpeedSeconds(option);
    }
    /// <summary>
    /// AI squads take 5 s with None and 10 s otherwise. Player squads take 1.8 s and 3.6 s, so any
    /// option other than None doubles the time.
    /// </summary>
    public float GetBaseMoveSpeedSeconds(SquadMoveOption option) {
      if(IsAI) {
        return option switch {
          SquadMoveOption.None => 5,
          _ => 10,
        };
      } else {
        return option switch {
          SquadMoveOption.None => 1.8f,
          _ => 3.6f,
        };
      }
    }

    public void ClientReset() {
      State.ClientReset();
      Node = null;
    }
    /// <summary>
    /// IsDeleted is set first so GetCanSelect fails at once. The squad is removed from the
    /// dungeon's list directly, not through MyDungeon, so the _myDungeon field keeps its reference.
    /// </summary>
    public void OnDelete() {
      IsDeleted = true;
      ClientReset();
      _player?.Squads.Remove(this);
      _myDungeon?.Squads.Remove(this);
      Server?.Reset();
    }

    internal void Add(PitFighter fighter) {
      if(fighter == null) {
        return;
      }
      // A fighter already in the squad is ignored and nothing else changes.
      if(!_fightersHash.Add(fighter)) {
        return;
      }
      _fightersList.Add(fighter);
      // Only non-AI owners get the squad registered in their Squads.
      if(!_player.IsAI) {
        _player.Squads.Add(this);
      }
      RecalculateMaxLevel();
    }
    /// <summary>
    /// Scans every fighter. An empty squad yields MaxLevel 0 and ContainsHero false.
    /// </summary>
    private void RecalculateMaxLevel() {
      ContainsHero = false;
      MaxLevel = 0;
      foreach(var f in _fightersList) {
        if(f.Type == FighterType.Hero) {
          ContainsHero = true;
        }
        if(f.Level > MaxLevel) {
          MaxLevel = f.Level;
        }
      }
    }
    internal void Remove(PitFighter fighter) {
      if(fighter == null) {
        return;
      }
      if(!_fightersHash.Remove(fighter)) {
        return;
      }
      _fightersList.Remove(fighter);
      // When the last fighter leaves, the squad is dropped from the player's Squads, but it stays
      // in its dungeon and node.
      if(_fightersList.Count <= 0) {
        _player.Squads.Remove(this);
      }
      RecalculateMaxLevel();
    }
    
    /// <summary>
    /// A null guild on either side is never friendly. Every AI guild counts as friendly to every
    /// other AI guild. Otherwise the two guilds must be the same.
    /// </summary>
    public bool IsFriend(PitGuild guild) {
      if(guild == null || _player.Guild == null) {
        return false;
      }
      
      if(guild.IsAI) {
        return _player.Guild.IsAI;
      }
      return guild == _player.Guild;
    }
    public bool IsFriend(PitPlayer player) {
      // The owner is always a friend, even without a guild.
      return player == _player || IsFriend(player.Guild);
    }
    public bool IsFriend(PitSquad other) {
      return IsFriend(other._player);
    }
    /// <summary>
    /// A squad that is not friendly to the player blocks deployment if any fighter has an item of
    /// level 15 or more, rarity R4 or higher and durability above zero. A level 20 R4 item with
    /// durability 0 does not block.
    /// </summary>
    public bool BlocksGuildHallDeployment(PitPlayer player) {
      if(IsFriend(player)) {
        return false;
      }
      foreach(var fighter in Fighters) {
        foreach(var item in fighter.Equipment.GetAll()) {
          if(item.Level >= 15 && item.Rarity >= RarityType.R4 && item.Durability > 0) {
            return true;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// The owning player and the dungeon are sent before the squad itself, and the battle status
    /// after it.
    /// </summary>
    protected override void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested) {
      _player.SendTo(session, tested);
      _myDungeon?.SendTo(session, tested);
    }
    protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested) {
      BattleStatus.SendTo(session,tested);
    }

    /// <summary>
    /// A single command object is reused and refilled with the squad's current state on every call.
    /// </summary>
    protected override ISbNetCommand GetNetCommand() {
      if(_command == null) {
        _command = new CreateSquadCommand();
      }
      _command.Set(this);
      return _command;
    }
    /// <summary>
    /// Without a node, the squad is sent as hidden. With a node, the cached set-node command is
    /// refilled only when the Node setter has flagged it. Otherwise it is returned as last filled.
    /// </summary>
    public ISbNetCommand GetSetNodeCommand() {
      if(_node == null) {
        return GetHideCommand();
      }
      if(_setNodeCommand == null) {
        _setNodeCommand = new SetSquadNodeCommand();
      }
      if(!_refreshSetNode) {
        return _setNodeCommand;
      }
      _refreshSetNode = false;
      _setNodeCommand.Set(this);
      return _setNodeCommand;
    }
    /// <summary>
    /// Built once with the current Id and returned unchanged on later calls.
    /// </summary>
    public ISbNetCommand GetHideCommand() {
      if(_hideCommand != null) {
        return _hideCommand;
      }
      _hideCommand = new SetSquadHiddenCommand();
      _hideCommand.Set(Id);
      return _hideCommand;  
    }
    /// <summary>
    /// Keeps one cached command per direction in ten slots, indexed by the direction's integer
    /// value. Each is filled only when first created, so later calls return the state captured at
    /// that time.
    /// </summary>
    public ISbNetCommand GetShowMoveCommand(Direction dir) {
      if(_moveCommands == null) {
        _moveCommands = new ShowSquadMoveCommand[10];
      }
      var cmd = _moveCommands[(int) dir];
      if(cmd == null) {
        cmd = new ShowSquadMoveCommand();
        cmd.Set(this, dir);
        _moveCommands[(int) dir] = cmd;
      }

      return cmd;
    }
  }
}

/*
 * Models one fighter as a networked game object: owner, squad, Xp, AI type and combat numbers live
 * here, while stats, visuals, equipment and auction state sit in components built in the
 * constructor. Each guarded setter calls OnChanged after a real change, and OnChanged marks the
 * cached Value stale so it is recomputed through SilverCost. Changing Xp, AscendCount or Player
 * rebuilds the cached level, capped by whether the owner is AI, and a non-AI player's hero copies
 * its level to that player. Player and AiType keep the owner's Fighters collection in step. Stat
 * totals add base, gear, win-streak and guild terms, with resists taken from race, rarity and
 * gear.
 */
using NUtility;
using NUtility.Shared;
using NUtility.Shared.Network;
using System;
using System.Collections.Generic;
using ThePit.Logic.Battles;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Events;
using ThePit.Logic.Guilds;
using ThePit.Logic.Items;
using ThePit.Logic.Network.Commands;
using ThePit.Logic.Players;

namespace ThePit.Logic.Fighters
{
	public class PitFighter : PitObject
	{
		#region Fields

		public readonly PitFighterServerComponent Server;
		public readonly FighterStats Stats;
		public readonly FighterVisuals Visuals;
		public readonly FighterEquipment Equipment;
		public readonly FighterAuction Auction;
		public FighterInstance Instance;
		public bool RecentAuction;
		public double LossXpPenalty;

		private FighterType _type;
		private int _xp;
		/// <summary>
		/// int.MinValue marks the cached value as stale; Value fills it from SilverCost on first
		/// read, and OnChanged resets it.
		/// </summary>
		private int _value = int.MinValue;
		private PitPlayer _player;
		private bool _aiControl;
		private FighterAiType _aiType;
		private PitSquad _squad;
		private byte _ascendCount;
		private RarityType _rarity;
		private bool _isHardcore;
		private bool _noDrop;
		private CreateFighterCommand _command;
		private PinFighterCommand _pinCommand;
		private RecentAuctionFighterCommand _recentAuctionCommand;

		#endregion Fields

		#region Properties

		/// <summary>
		/// Derived only from the squad: no squad gives NULL, a squad in battle gives InBattle, and
		/// any other squad gives Deployed.
		/// </summary>
		public FighterStatusType Status
		{
			get
			{
				if (_squad == null)
					return FighterStatusType.NULL;

				if (_squad.InBattle)
					return FighterStatusType.InBattle;

				return FighterStatusType.Deployed;
			}
		}

		/// <summary>
		/// Only a hero owned by a non-AI player gets the player's title appended after a comma;
		/// every other fighter shows the bare name.
		/// </summary>
		public string LongName
		{
			get
			{
				if (_type == FighterType.Hero && _player != null && _player.IsAI == false)
					return this.Name + ", " + _player.MyTitle;

				return this.Name;
			}
		}

		public string IconUrl
		{
			get { return ArmoryUrlHelper.GetIconUrl(this); }
		}

		public string IconFileName
		{
			get { return _type.GetIconFileName(); }
		}

		public double LevelAsDouble { get; private set; }

		public int Level { get; private set; }

		public PitDungeon MyDungeon
		{
			get { return _squad == null ? null : _squad.MyDungeon; }
		}

		public DungeonNode Node
		{
			get { return _squad == null ? null : _squad.Node; }
		}

		public RaceType Race { get { return Visuals.Race; } }

		public SexType Sex { get { return Visuals.Sex; } }

		public WeaponItem MainHand { get { return Equipment.MainHand; } }

		public WeaponItem Offhand { get { return Equipment.Offhand; } }

		public ArmorItem Armor { get { return Equipment.Armor; } }

		public TrinketItem Trinket { get { return Equipment.Trinket; } }

		public bool IsForSale { get { return this.Auction.DbObj.IsForSale; } }

		public int MaxHealMana
		{
			get { return _type.GetMaxHealMana(this.Visuals.Race, this._rarity, this._ascendCount, this._aiType); }
		}

		public FighterType Type
		{
			get { return _type; }
			set
			{
				if (_type == value)
					return;

				_type = value;

				this.OnChanged();
			}
		}

		public int Xp
		{
			get { return _xp; }
			set
			{
				// Xp can't drop below the amount for level 1 at the current ascend count. The
				// clamp runs before the equality test, so setting a too-low value on a fighter
				// already at that floor changes nothing and raises no OnChanged.
				int minXp = LevelHelper.GetXp(1, this._ascendCount);

				if (value < minXp)
					value = minXp;

				if (_xp == value)
					return;

				_xp = value;

				// The level is cached from Xp, so it is rebuilt before OnChanged is raised.
				this.RefreshMyLevelCache();

				this.OnChanged();
			}
		}

		public int Value
		{
			get
			{
				if (_value == int.MinValue)
					_value = SilverCost.GetFighterValue(this);

				return _value;
			}
		}

		public PitGuild Guild
		{
			get { return _player == null ? null : _player.Guild; }
		}

		/// <summary>
		/// True for any fighter AI type above NULL. This is the fighter's own AI type, separate
		/// from the owning player's IsAI, which drives the level cap and the title.
		/// </summary>
		public bool IsAI
		{
			get { return _aiType > FighterAiType.NULL; }
		}

		public PitPlayer Player
		{
			get { return _player; }
			set
			{
				if (_player == value)
					return;

				PitPlayer oldPlayer = _player;
				_player = value;

				// The old owner loses the fighter here. The new owner gains it in
				// TryUpdateMyPlayerFighters, unless the fighter has an AI type.
				if (oldPlayer != null)
					oldPlayer.Fighters.Remove(this);

				this.TryUpdateMyPlayerFighters();
				// The level cap and the hero-to-player level copy depend on the owner, so the
				// cache is rebuilt for the new player.
				this.RefreshMyLevelCache();

				this.OnChanged();
			}
		}

		public bool AiControl
		{
			get { return _aiControl; }
			set
			{
				if (_aiControl == value)
					return;

				_aiControl = value;

				this.OnChanged();
			}
		}

		public FighterAiType AiType
		{
			get { return _aiType; }
			set
			{
				if (_aiType == value)
					return;

				_aiType = value;

				this.TryUpdateMyPlayerFighters();

				this.OnChanged();
			}
		}

		public PitSquad Squad
		{
			get { return _squad; }
			set
			{
				if (_squad == value)
					return;

				PitSquad oldSquad = _squad;
				// The field changes before Remove and Add run, so a set back to the same squad
				// during those calls meets the equality check and returns.
				_squad = value;

				if (oldSquad != null)
					oldSquad.Remove(this);

				if (_squad != null)
					_squad.Add(this);

				this.OnChanged();
			}
		}

		public byte AscendCount
		{
			get { return _ascendCount; }
			set
			{
				if (_ascendCount == value)
					return;

				_ascendCount = value;

				// Both the level-1 Xp floor and the level curve depend on the ascend count, so the
				// cached level is rebuilt. Xp itself is not re-clamped here.
				this.RefreshMyLevelCache();

				this.OnChanged();
			}
		}

		public RarityType Rarity
		{
			get { return _rarity; }
			set
			{
				if (_rarity == value)
					return;

				_rarity = value;

				this.OnChanged();
			}
		}

		public bool IsHardcore
		{
			get { return _isHardcore; }
			set
			{
				if (_isHardcore == value)
					return;

				_isHardcore = value;

				this.OnChanged();
			}
		}

		public bool NoDrop
		{
			get { return _noDrop; }
			set
			{
				if (_noDrop == value)
					return;

				_noDrop = value;

				this.OnChanged();
			}
		}

		public bool IsSkullReady
		{
			// Requires an owning player that is not AI and has PvP set, plus whatever the
			// equipment reports as skull ready.
			get { return _player != null && _player.IsAI == false && _player.PvP && Equipment.GetIsSkullReady(); }
		}

		#endregion Properties

		#region Methods

		public PitFighter(bool isServer)
		{
			// Only a server-side fighter gets a server component; elsewhere Server stays null, so
			// callers must check it.
			this.Server = isServer ? new PitFighterServerComponent(this) : null;
			this.Stats = new FighterStats(this);
			this.Visuals = new FighterVisuals(this);
			this.Equipment = new FighterEquipment(this);
			this.Auction = new FighterAuction(this);
		}

		/// <summary>
		/// Keeps the owner's Fighters collection in step with AiType: a fighter with any AI type
		/// above NULL is removed, and one without is added. It does nothing when there is no owner.
		/// </summary>
		internal void TryUpdateMyPlayerFighters()
		{
			if (_player == null)
				return;

			if (_aiType > FighterAiType.NULL)
				_player.Fighters.Remove(this);
			else
				_player.Fighters.Add(this);
		}

		/// <summary>
		/// Sends the squad and the owning player, passing the same tested set to each SendTo call.
		/// </summary>
		protected override void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
		{
			if (_squad != null)
				_squad.SendTo(session, tested);

			if (_player != null)
				_player.SendTo(session, tested);
		}

		/// <summary>
		/// Sends the four components built in the constructor; the server component is not sent.
		/// </summary>
		protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
		{
			Stats.SendTo(session, tested);
			Visuals.SendTo(session, tested);
			Equipment.SendTo(session, tested);
			Auction.SendTo(session, tested);
		}

		protected override ISbNetCommand GetNetCommand()
		{
			// One CreateFighterCommand is reused. Set refills it on every call, so a command
			// returned earlier reflects the fighter's latest state.
			if (_command == null)
				_command = new CreateFighterCommand();

			_command.Set(this);

			return _command;
		}

		public ISbNetCommand GetPinFighterCommand()
		{
			// Built and filled by Set once, on the first call. Later calls return the same object
			// without calling Set again.
			if (_pinCommand != null)
				return _pinCommand;

			_pinCommand = new PinFighterCommand();
			_pinCommand.Set(this);

			return _pinCommand;
		}

		public ISbNetCommand GetRecentAuctionFighterCommand()
		{
			// Follows the same pattern as the pin command: Set runs only when the command is first
			// built.
			if (_recentAuctionCommand != null)
				return _recentAuctionCommand;

			_recentAuctionCommand = new RecentAuctionFighterCommand();
			_recentAuctionCommand.Set(this);

			return _recentAuctionCommand;
		}

		protected override void OnChanged()
		{
			// Any change may alter the silver value, so the cache is marked stale before the base
			// notification runs.
			_value = int.MinValue;

			base.OnChanged();
		}

		public bool IsInBattle(PitBattle battle)
		{
			return this.IsInBattle(battle.Id);
		}

		public bool IsInBattle(int battleId)
		{
			return _squad != null && _squad.BattleStatus.BattleId == battleId;
		}

		private void RefreshMyLevelCache()
		{
			// The fractional part of LevelAsDouble is what GetLevelUpPercent reports as progress
			// toward the next level.
			this.LevelAsDouble = LevelHelper.GetLevelAsDouble(_xp, _ascendCount);

			// A fighter with no owner is capped in the same way as one owned by a non-AI player.
			if (_player == null || _player.IsAI == false)
			{
				// Non-AI fighters can't go past level 20.
				if (this.LevelAsDouble > LevelHelper.PC_MAX_LVL)
					this.LevelAsDouble = LevelHelper.PC_MAX_LVL;
			}
			else
			{
				// AI fighters can't go past level 50.
				if (this.LevelAsDouble > LevelHelper.NPC_MAX_LVL)
					this.LevelAsDouble = LevelHelper.NPC_MAX_LVL;
			}

			// The cast truncates, so a LevelAsDouble of 7.65 gives Level 7.
			this.Level = (int)this.LevelAsDouble;

			// A hero owned by a non-AI player pushes its capped level to that player as a byte.
			// Level 0 is never copied.
			if (this.Level > 0 && _type == FighterType.Hero && _player != null && _player.IsAI == false)
				_player.Level = (byte)this.Level;
		}

		public string GetLogDescription()
		{
			return this.Name + " - Lvl " + this.Level + " " + this.Race.GetName() + " " + Type.GetName(this.Race) + (_isHardcore ? " (Hardcore)" : "");
		}

		public int GetNextLevelAtXp()
		{
			return LevelHelper.GetXp(this.Level + 1, _ascendCount);
		}

		public int GetXpToLevel()
		{
			// Remaining Xp to the next level. For example, if the next level starts at 1000 and
			// the fighter has 940, the result is 60.
			return this.GetNextLevelAtXp() - this._xp;
		}

		public double GetLevelUpPercent()
		{
			// The fraction of the way to the next level: 0.65 for a LevelAsDouble of 7.65.
			return this.LevelAsDouble - this.Level;
		}

		public void GetRepairAllCost(out int totalCost, out int itemCount)
		{
			totalCost = 0;
			itemCount = 0;

			int cost;
			int _ignore;

			foreach (EquipmentItem item in this.Equipment.GetAll())
			{
				// Items that cannot be repaired and items with no rarity are left out of
				// both the count and the cost.
				if (item.CanRepair == false || item.Rarity <= RarityType.NULL)
					continue;

				++itemCount;

				// Only the first output, the cost, is summed; the second output is discarded.
				item.GetRepairDurabilityCost(out cost, out _ignore);

				totalCost += cost;
			}
		}

		public float GetResistBase(DamageType damage)
		{
			float value = this.GetResistBaseValue(damage);

			// Negative base resists are halved only for heroes and for AI types at or above
			// Leader; every other fighter keeps the full value.
			if (_type != FighterType.Hero && _aiType < FighterAiType.Leader)
				return value;

			if (value < 0)
				return value / 2f;

			return value;
		}

		private float GetResistBaseValue(DamageType damage)
		{
			if (damage == DamageType.NULL)
				return 0;

			// Checks run in order and the first match wins, so a damage type the race both resists
			// and is vulnerable to uses the resist. Rarity raises resists and softens
			// vulnerabilities. At rarity value 3, a major resist gives 6, a minor resist 3, a
			// major vulnerability -11 and a minor vulnerability -5.
			if (Visuals.Race.HasMajorResist(damage))
				return (int)Rarity * 2f;

			if (Visuals.Race.HasMinorResist(damage))
				return (int)Rarity * 1f;

			if (Visuals.Race.HasMajorVulnerability(damage))
				return -14f + (int)Rarity;

			if (Visuals.Race.HasMinorVulnerability(damage))
				return -8f + (int)Rarity;

			return 0;
		}

		public float GetResistTotal(DamageType damage)
		{
			// Adds the race-based resist, already halved when negative for qualifying fighters, to
			// the gear resist.
			return this.GetResistBase(damage) + this.GetResistFromGear(damage);
		}

		public float GetResistFromGear(DamageType damage)
		{
			return this.Equipment.GetResist(damage);
		}

		public float GetStatTotal(StatType stat)
		{
			// Resist stats skip the base, win-streak and guild terms and use only race and gear.
			if (stat.IsResist())
				return this.GetResistTotal(stat.GetDamage());

			return this.Stats.Get(stat) + this.GetStatFromGear(stat) + this.GetStatFromWinStreak(stat) + this.GetStatFromGuild(stat);
		}

		public float GetStatFromGear(StatType stat)
		{
			if (stat.IsResist())
				return this.GetResistFromGear(stat.GetDamage());

			return this.Equipment.GetStat(stat);
		}

		public float GetStatFromGuild(StatType stat)
		{
			// A fighter listed for sale gets no guild bonus.
			if (this.IsForSale)
				return 0;

			PitGuild guild = this.Guild;

			if (guild != null)
				return guild.Stats.Get(stat);

			return 0;
		}

		public float GetStatFromWinStreak(StatType stat)
		{
			// A fighter listed for sale gets no win-streak bonus either, and only the six combat
			// stats below can receive one.
			if (this.IsForSale)
				return 0;

			switch (stat)
			{
				case StatType.Defense:
				case StatType.Magic:
				case StatType.Attack:
				case StatType.Aim:
				case StatType.Deflect:
				case StatType.Evasion:
					break;

				default:
					return 0;
			}

			int winStreak = this.Stats.WinStreak;

			if (winStreak <= 1)
				return 0;

			if (winStreak >= 100)
				return 2;

			// The bonus grows by 0.1 per five wins using integer division. A streak of 2 gives
			// 0.1, 7 gives 0.2 and 99 gives 2.0, which matches the fixed 2 returned from 100 on. A
			// streak of 0 or 1 gives nothing.
			return (winStreak / 5 + 1) * 0.1f;
		}

		#endregion Methods
	}
}

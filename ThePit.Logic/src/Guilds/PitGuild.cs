/*
 * Holds a guild's shared state: members, stats, money, quests, conquest, banner,
 * message-of-the-day texts, lockdown times, and the dungeons it owns or deploys to. Setters for
 * network-visible fields go through OnChanged, which also drops the cached portrait URL and file
 * name. Chat goes through Send, which keeps a capped history per channel group and forwards each
 * command to connected members. When the guild is sent to a session, PreSendTo sends the deploy
 * dungeon and PostSendTo sends stats, money, conquest and, for the owning session only, the quest
 * tracker.
 */
namespace ThePit.Logic.Guilds
{
	using ThePit.Logic.Network.Commands;
	using ThePit.Logic.Dungeons;
	using ThePit.Logic.Events;
	using ThePit.Logic.Players;
	using NUtility.Shared.Network;
	using System;
	using System.Linq;
	using System.Collections.Generic;

	public class PitGuild : PitObject
	{
		/// <summary>
		/// The lockdown window is 420 minutes. An end time further away than this counts as pending
		/// rather than active.
		/// </summary>
		private const double LOCKDOWN_MINUTES = 60 * 7;

		public readonly GuildMembers Members;
		public readonly GuildStats Stats;
		public readonly GuildMoney Money;
		public readonly GuildQuestTracker QuestTracker;
		public readonly GuildConquest Conquest;
		/// <summary>
		/// Send fills these lists with recent guild chat commands and event commands, trimming each
		/// list to its 62 newest entries.
		/// </summary>
		public readonly List<ShowChatCommand> LastGuildChatCommands = new List<ShowChatCommand>();
		public readonly List<ShowChatCommand> LastGuildEventCommands = new List<ShowChatCommand>();
		
		private CreateGuildCommand _command;
		private string _portraitUrl;
		private string _portraitFileName;
		private DireFaction _faction;
		private string _publicMotd = string.Empty;
		private string _privateMotd = string.Empty;
		private readonly GuildBanner _banner = new GuildBanner();
		private PitDungeon _guildHallDungeon;
		private SetGuildPrivateMotdCommand _setPrivateMotdCommand;
		private ShowChatCommand _showMotdChatCommand;
		private DateTime _lockdownEndTimeUtc;
		private DateTime _nextLockdownTimeUtc;
		private PitDungeon _deployDungeon;

		#region [ Conveniences ]

		public string PortraitUrl
		{
			get
			{
				// Built once through ArmoryUrlHelper and kept until OnChanged clears it.
				if (string.IsNullOrEmpty(_portraitUrl)) _portraitUrl = ArmoryUrlHelper.GetPortraitUrl(this);
				return _portraitUrl;
			}
		}

		public string PortraitFileName
		{
			get
			{
				if (!string.IsNullOrEmpty(_portraitFileName)) return _portraitFileName;

				// Reduces the name to alphanumerics, wraps it as a lower-case "guild_<name>.jpg"
				// file name, and caches the result until the next OnChanged.
				var safeName = NUtility.Shared.RegexHelper.StripToAlphaNumeric(this.Name, false, false);
				_portraitFileName = ("guild_" + safeName + ".jpg").ToLower();
				return _portraitFileName;
			}
		}

		public int MemberMax
		{
			get
			{
				// The cap grows by a fixed amount for each barracks in the guild hall and is
				// clamped to GUILD_MEMBER_MAX.
				var value = PitConstants.GUILD_MEMBER_CAP_MIN + PitConstants.GUILD_MEMBER_CAP_PER_BARRACKS * this.Stats.GuildHallCountBarracks;
				return value < PitConstants.GUILD_MEMBER_MAX ? value : PitConstants.GUILD_MEMBER_MAX;
			}
		}

		public bool IsFull
		{
			// Uses Stats.MemberCount, not the size of the Members set.
			get { return this.Stats.MemberCount >= this.MemberMax; }
		}

		public bool IsEmpty
		{
			get { return this.Stats.MemberCount <= 0; }
		}

		public PitDungeon GuildHallDungeon
		{
			get { return _guildHallDungeon; }
			set
			{
				if (_guildHallDungeon == value) return;

				var old = _guildHallDungeon;
				_guildHallDungeon = value;

				// The old dungeon is released only if it still points at this guild, so a hall
				// that another guild has already claimed is left alone. This setter does not call
				// OnChanged.
				if (old != null && old.Guild == this) old.Guild = null;

				if (_guildHallDungeon != null) _guildHallDungeon.Guild = this;
			}
		}

		public PitDungeon DeployDungeon
		{
			get { return _deployDungeon; }
			set
			{
				if (_deployDungeon == value) return;

				var old = _deployDungeon;
				_deployDungeon = value;

				// Moves this guild from the old dungeon's DeployedGuildHalls set to the new one's,
				// keeping both sides consistent with _deployDungeon.
				if (old != null) old.DeployedGuildHalls.Remove(this);

				if (_deployDungeon != null) _deployDungeon.DeployedGuildHalls.Add(this);

				this.OnChanged();
			}
		}

		public GuildBanner Banner
		{
			get { return _banner; }
			set
			{
				// A null banner is ignored. Otherwise the values are copied into the existing
				// instance, so the getter always returns the same object.
				if (value == null || _banner.Equals(value)) return;

				_banner.CopyFrom(value);
				this.OnChanged();
			}
		}

		public DungeonNode EntranceNode { get; internal set; }

		public bool IsAI
		{
			// A guild with any faction other than NULL counts as AI-run.
			get { return _faction != DireFaction.NULL; }
		}

		public DireFaction Faction
		{
			get { return _faction; }
			set
			{
				if (_faction == value) return;

				_faction = value;
				this.OnChanged();
			}
		}

		public string PublicMotd
		{
			get { return _publicMotd; }
			set
			{
				if (_publicMotd == value) return;

				_publicMotd = value;
				this.OnChanged();
			}
		}

		public string PrivateMotd
		{
			get { return _privateMotd; }
			set
			{
				if (_privateMotd == value) return;

				// Does not call OnChanged. Clearing the two cached commands makes
				// GetSetPrivateMotdCommand and GetShowMotdChatCommand rebuild them from the new
				// text.
				_privateMotd = value;

				// indicate that we should refresh these values
				_setPrivateMotdCommand = null;
				_showMotdChatCommand = null;
			}
		}

		public bool IsLockdownPending
		{
			get { return this.PendingLockdownMinutes > 0; }
		}

		public double PendingLockdownMinutes
		{
			get
			{
				var minutes = this.LockdownMinutes;
				// Gives the minutes left before the active window starts. With the end 500 minutes
				// away this returns 80; with it 300 minutes away it returns 0.
				return minutes <= LOCKDOWN_MINUTES ? 0d : minutes - LOCKDOWN_MINUTES;
			}
		}

		public bool IsInLockdown
		{
			get
			{
				var minutes = this.LockdownMinutes;
				// Active only while the end is more than 0 and at most 420 minutes away. For
				// example, 300 minutes left means in lockdown, while 500 minutes left is only
				// pending.
				return minutes > 0d && minutes <= LOCKDOWN_MINUTES;
			}
		}

		public double LockdownMinutes
		{
			get
			{
				var now = DateTime.UtcNow;
				// Minutes remaining until the end time, or 0 once that time has passed.
				return now < _lockdownEndTimeUtc ? (_lockdownEndTimeUtc - now).TotalMinutes : 0d;
			}
		}

		public DateTime LockdownEndTimeUtc
		{
			get { return _lockdownEndTimeUtc; }
			set
			{
				if (_lockdownEndTimeUtc == value) return;

				_lockdownEndTimeUtc = value;
				this.OnChanged();
			}
		}

		public double NextLockdownMinutes
		{
			get
			{
				var now = DateTime.UtcNow;
				// Applies the same clamp to 0 as LockdownMinutes, measured to the next scheduled
				// lockdown.
				return now < _nextLockdownTimeUtc ? (_nextLockdownTimeUtc - now).TotalMinutes : 0d;
			}
		}

		public DateTime NextLockdownTimeUtc
		{
			get { return _nextLockdownTimeUtc; }
			set
			{
				if (_nextLockdownTimeUtc == value) return;

				_nextLockdownTimeUtc = value;
				this.OnChanged();
			}
		}

		#endregion
		#region [ Methods: Construction ]

		public PitGuild()
		{
			this.Members = new GuildMembers(this);
			this.Stats = new GuildStats(this);
			this.Money = new GuildMoney(this);
			this.QuestTracker = new GuildQuestTracker(this);
			this.Conquest = new GuildConquest(this);
		}

		#endregion
		#region [ Methods: Network ]

		public PitPlayer GetLeader()
		{
			// Returns the first member ranked Leader or higher, or null if no member qualifies.
			// With several such members, which one is returned depends on the set's order.
			return this.Members.Values.FirstOrDefault(o => o.GuildRank >= GuildRankType.Leader);
		}

		public void Send(string text, ISbNetSendable contextA, ISbNetSendable contextB = null, ISbNetSendable contextC = null)
		{
			var show = ShowChatCommand.Get(ChatFilterType.Guild, text, contextA, contextB, contextC);
			this.Send(show);
		}

		public void Send(ShowChatCommand command)
		{
			// Event channels and all other channels keep separate histories. Adding the 63rd entry
			// removes the oldest, so each list stays at 62.
			switch (command.Channel)
			{
				case ChatFilterType.MinorEvent:
				case ChatFilterType.MajorEvent:
					this.LastGuildEventCommands.Add(command);
					if (this.LastGuildEventCommands.Count > 62) this.LastGuildEventCommands.RemoveAt(0);
					break;
				default:
					this.LastGuildChatCommands.Add(command);
					if (this.LastGuildChatCommands.Count > 62) this.LastGuildChatCommands.RemoveAt(0);
					break;
			}

			foreach (var member in this.Members.Values)
			{
				// Only connected members receive the command here.
				if (member.IsConnected) member.MySession.Send(command);
			}
		}

		protected override void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
		{
			// Before the guild data goes out, the deploy dungeon, if there is one, is sent to the
			// session first.
			if (_deployDungeon != null) _deployDungeon.SendTo(session, tested);
		}

		protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
		{
			this.Stats.SendTo(session, tested);
			this.Money.SendTo(session, tested);
			this.Conquest.SendTo(session, tested);

			// Quest progress goes only to the session that owns this guild.
			if (session.IsOwner(this)) this.QuestTracker.SendTo(session, tested);
		}

		protected override ISbNetCommand GetNetCommand()
		{
			// A single command is reused and refilled from the current state on every call.
			if (_command == null) _command = new CreateGuildCommand();
			_command.Set(this);

			return _command;
		}

		public ShowChatCommand GetShowMotdChatCommand()
		{
			// Cached until PrivateMotd changes. The chat text is the private message prefixed with
			// "Private MOTD: ".
			return _showMotdChatCommand ??
				(_showMotdChatCommand = ShowChatCommand.Get(ChatFilterType.Guild, "Private MOTD: " + this.PrivateMotd));
		}

		public SetGuildPrivateMotdCommand GetSetPrivateMotdCommand()
		{
			if (_setPrivateMotdCommand != null) return _setPrivateMotdCommand;

			_setPrivateMotdCommand = new SetGuildPrivateMotdCommand();
			_setPrivateMotdCommand.Set(this);

			return _setPrivateMotdCommand;
		}

		#endregion
		#region [ Methods: Event Raising ]

		protected override void OnChanged()
		{
			// Clears the portrait caches so the next read rebuilds them from the current state.
			_portraitUrl = null;
			_portraitFileName = null;
			base.OnChanged();
		}

		#endregion
	}
}

/*
 * Adds guild-only counters to the shared float stats of PitStats and stores them in a separate
 * DbGuildStats record, which each property reads and writes directly. Every setter compares
 * against the stored value first and calls OnChanged only when the value differs. Two sums are
 * derived from the guild hall room counts, and GetGuildHallRoomCount picks a single count by map
 * type. For network sending, PreSendTo sends the owning guild, and GetNetCommand refills one
 * reused SetGuildStatsCommand on each call.
 */
using System.Collections.Generic;
using ThePit.Logic.Battles;
using ThePit.Logic.Network.Commands;

namespace ThePit.Logic.Guilds
{
	public class GuildStats : PitStats
	{
		#region Fields

		/// <summary>
		/// The owning guild, set once in the constructor and sent by PreSendTo.
		/// </summary>
		public readonly PitGuild Guild;

		/// <summary>
		/// Holds the guild-only counts, separate from the inherited DbObj record that holds the
		/// float stats. Assigning a new record here raises no OnChanged, unlike setting DbObj.
		/// </summary>
		public DbGuildStats GuildDbObj = new DbGuildStats();

		private SetGuildStatsCommand _command;

		#endregion Fields

		#region Properties

		/// <summary>
		/// Sums eleven room counts but leaves out corridors and entrances, so it can be lower than
		/// GuildHallRoomCountTotal. With 2 barracks, 1 corridor, 1 entrance and 1 forge, Level is 3
		/// while the total is 5.
		/// </summary>
		public int Level
		{
			get
			{
				return this.GuildHallCountBarracks +
					   this.GuildHallCountReliquary +
					   this.GuildHallCountForge +
					   this.GuildHallCountLibrary +
					   this.GuildHallCountGallery +
					   this.GuildHallCountCasino +
					   this.GuildHallCountArena +
					   this.GuildHallCountPrison +
					   this.GuildHallCountShrine +
					   this.GuildHallCountGauntlet +
					   this.GuildHallCountVault;
			}
		}

		/// <summary>
		/// Writes straight through to GuildDbObj. Any int is stored, and only an unchanged value
		/// skips OnChanged.
		/// </summary>
		public int MemberCount
		{
			get { return this.GuildDbObj.MemberCount; }
			set
			{
				if (this.GuildDbObj.MemberCount == value)
					return;

				this.GuildDbObj.MemberCount = value;

				this.OnChanged();
			}
		}

		public int TotalBonusCount
		{
			get { return this.GuildDbObj.TotalBonusCount; }
			set
			{
				if (this.GuildDbObj.TotalBonusCount == value)
					return;

				this.GuildDbObj.TotalBonusCount = value;

				this.OnChanged();
			}
		}

		public int RelicCount
		{
			get { return this.GuildDbObj.RelicCount; }
			set
			{
				if (this.GuildDbObj.RelicCount == value)
					return;

				this.GuildDbObj.RelicCount = value;

				this.OnChanged();
			}
		}

		public int TreasureCount
		{
			get { return this.GuildDbObj.TreasureCount; }
			set
			{
				if (this.GuildDbObj.TreasureCount == value)
					return;

				this.GuildDbObj.TreasureCount = value;

				this.OnChanged();
			}
		}

		/// <summary>
		/// Counts every room kind, corridors and entrances included.
		/// </summary>
		public int GuildHallRoomCountTotal
		{
			get
			{
				return this.GuildHallCountBarracks +
					   this.GuildHallCountCorridor +
					   this.GuildHallCountEntrance +
					   this.GuildHallCountReliquary +
					   this.GuildHallCountForge +
					   this.GuildHallCountLibrary +
					   this.GuildHallCountGallery +
					   this.GuildHallCountCasino +
					   this.GuildHallCountArena +
					   this.GuildHallCountPrison +
					   this.GuildHallCountShrine +
					   this.GuildHallCountGauntlet +
					   this.GuildHallCountVault;
			}
		}

		/// <summary>
		/// Each room count below follows one pattern: it reads and writes the matching GuildDbObj
		/// field and skips OnChanged when the value is unchanged.
		/// </summary>
		public int GuildHallCountBarracks
		{
			get { return this.GuildDbObj.GuildHallCountBarracks; }
			set
			{
				if (this.GuildDbObj.GuildHallCountBarracks == value)
					return;

				this.GuildDbObj.GuildHallCountBarracks = value;

				this.OnChanged();
			}
		}

		public int GuildHallCountCorridor
		{
			get { return this.GuildDbObj.GuildHallCountCorridor; }
			set
			{
				if (this.GuildDbObj.GuildHallCountCorridor == value)
					return;

				this.GuildDbObj.GuildHallCountCorridor = value;

				this.OnChanged();
			}
		}

		public int GuildHallCountEntrance
		{
			get { return this.GuildDbObj.GuildHallCountEntrance; }
			set
			{
				if (this.GuildDbObj.GuildHallCountEntrance == value)
					return;

				this.GuildDbObj.GuildHallCountEntrance = value;

				this.OnChanged();
			}
		}

		public int GuildHallCountReliquary
		{
			get { return this.GuildDbObj.GuildHallCountReliquary; }
			set
			{
				if (this.GuildDbObj.GuildHallCountReliquary == value)
					return;

				this.GuildDbObj.GuildHallCountReliquary = value;

				this.OnChanged();
			}
		}

		public int GuildHallCountForge
		{
			get { return this.GuildDbObj.GuildHallCountForge; }
			set
			{
				if (this.GuildDbObj.GuildHallCountForge == value)
					return;

				this.GuildDbObj.GuildHallCountForge = value;

				this.OnChanged();
			}
		}

		public int GuildHallCountLibrary
		{
			get { return this.GuildDbObj.GuildHallCountLibrary; }
			set
			{
				if (this.GuildDbObj.GuildHallCountLibrary == value)
					return;

				this.GuildDbObj.GuildHallCountLibrary = value;

				this.OnChanged();
			}
		}

		public int GuildHallCountGallery
		{
			get { return this.GuildDbObj.GuildHallCountGallery; }
			set
			{
				if (this.GuildDbObj.GuildHallCountGallery == value)
					return;

				this.GuildDbObj.GuildHallCountGallery = value;

				this.OnChanged();
			}
		}

		public int GuildHallCountCasino
		{
			get { return this.GuildDbObj.GuildHallCountCasino; }
			set
			{
				if (this.GuildDbObj.GuildHallCountCasino == value)
					return;

				this.GuildDbObj.GuildHallCountCasino = value;

				this.OnChanged();
			}
		}

		public int GuildHallCountArena
		{
			get { return this.GuildDbObj.GuildHallCountArena; }
			set
			{
				if (this.GuildDbObj.GuildHallCountArena == value)
					return;

				this.GuildDbObj.GuildHallCountArena = value;

				this.OnChanged();
			}
		}

		public int GuildHallCountPrison
		{
			get { return this.GuildDbObj.GuildHallCountPrison; }
			set
			{
				if (this.GuildDbObj.GuildHallCountPrison == value)
					return;

				this.GuildDbObj.GuildHallCountPrison = value;

				this.OnChanged();
			}
		}

		public int GuildHallCountShrine
		{
			get { return this.GuildDbObj.GuildHallCountShrine; }
			set
			{
				if (this.GuildDbObj.GuildHallCountShrine == value)
					return;

				this.GuildDbObj.GuildHallCountShrine = value;

				this.OnChanged();
			}
		}

		public int GuildHallCountGauntlet
		{
			get { return this.GuildDbObj.GuildHallCountGauntlet; }
			set
			{
				if (this.GuildDbObj.GuildHallCountGauntlet == value)
					return;

				this.GuildDbObj.GuildHallCountGauntlet = value;

				this.OnChanged();
			}
		}

		public int GuildHallCountVault
		{
			get { return this.GuildDbObj.GuildHallCountVault; }
			set
			{
				if (this.GuildDbObj.GuildHallCountVault == value)
					return;

				this.GuildDbObj.GuildHallCountVault = value;

				this.OnChanged();
			}
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// Only the guild is set here; GuildDbObj starts as the fresh default record from its
		/// initializer.
		/// </summary>
		public GuildStats(PitGuild guild)
		{
			this.Guild = guild;
		}

		/// <summary>
		/// Returns 0 for any map type that is not a guild hall room, so an unknown map looks the
		/// same as an empty count.
		/// </summary>
		public int GetGuildHallRoomCount(MapType map)
		{
			switch (map)
			{
				default: return 0;
				case MapType.GuildHallBarracks: return this.GuildHallCountBarracks;
				case MapType.GuildHallCorridor: return this.GuildHallCountCorridor;
				case MapType.GuildHallEntrance: return this.GuildHallCountEntrance;
				case MapType.GuildHallReliquary: return this.GuildHallCountReliquary;
				case MapType.GuildHallForge: return this.GuildHallCountForge;
				case MapType.GuildHallLibrary: return this.GuildHallCountLibrary;
				case MapType.GuildHallGallery: return this.GuildHallCountGallery;
				case MapType.GuildHallCasino: return this.GuildHallCountCasino;
				case MapType.GuildHallArena: return this.GuildHallCountArena;
				case MapType.GuildHallPrison: return this.GuildHallCountPrison;
				case MapType.GuildHallShrine: return this.GuildHallCountShrine;
				case MapType.GuildHallGauntlet: return this.GuildHallCountGauntlet;
				case MapType.GuildHallVault: return this.GuildHallCountVault;
			}
		}

		/// <summary>
		/// Sends the owning guild along with the stats and passes the tested set on unchanged.
		/// </summary>
		protected override void PreSendTo(NUtility.Shared.Network.ISbServerSession session, HashSet<NUtility.Shared.Network.ISbNetSendable> tested)
		{
			this.Guild.SendTo(session, tested);
		}

		protected override void PostSendTo(NUtility.Shared.Network.ISbServerSession session, HashSet<NUtility.Shared.Network.ISbNetSendable> tested)
		{
		}

		protected override NUtility.Shared.Network.ISbNetCommand GetNetCommand()
		{
			// One command object is reused and refilled by Set on every call, so a command
			// returned earlier shows the latest stats.
			if (_command == null)
				_command = new SetGuildStatsCommand();

			_command.Set(this);

			return _command;
		}

		#endregion Methods
	}
}

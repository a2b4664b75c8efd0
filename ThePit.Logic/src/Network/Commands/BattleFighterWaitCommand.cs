/*
 * Tells the client that a fighter waited. Execute sets the fighter's action time to the value
 * captured by Get and fires a wait event. It does nothing if the client has no battle or the
 * fighter id is unknown.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Events;

namespace ThePit.Logic.Network.Commands
{
	public class BattleFighterWaitCommand : ServerCommand
	{
		public int FighterId;

		public int ActionTime;

		private static readonly BattleFighterWaitCommand _cache;

		public override byte TypeIdentityByte
		{
			get
			{
				return 125;
			}
		}

		protected override int GetCacheBufferSize()
		{
			// Two four-byte ints, FighterId and ActionTime, make 8.
			return 8;
		}

		static BattleFighterWaitCommand()
		{
			BattleFighterWaitCommand._cache = new BattleFighterWaitCommand();
		}

		public BattleFighterWaitCommand()
		{
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			this.FighterId = data.GetInt();
			this.ActionTime = data.GetInt();
		}

		public override void Execute(IPitClient client)
		{
			PitBattle battle = client.MyBattle;
			if (battle == null)
			{
				return;
			}
			FighterInstance fighter = battle.Fighters.Get(this.FighterId);
			if (fighter == null)
			{
				return;
			}
			fighter.SetActionTime(this.ActionTime);
			client.FireEvent(new FighterWaitsEventArgs(battle, fighter.MyFighter, this.ActionTime));
		}

		/// <summary>
		/// Returns the one shared instance with its fields overwritten; the action time is read
		/// from the fighter at call time, so the value sent is whatever the fighter holds when Get
		/// runs.
		/// </summary>
		public static BattleFighterWaitCommand Get(FighterInstance fighter)
		{
			BattleFighterWaitCommand._cache.Cache = null;
			BattleFighterWaitCommand._cache.FighterId = fighter.Id;
			BattleFighterWaitCommand._cache.ActionTime = fighter.ActionTime;
			return BattleFighterWaitCommand._cache;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(this.FighterId);
			data.Write(this.ActionTime);
		}
	}
}

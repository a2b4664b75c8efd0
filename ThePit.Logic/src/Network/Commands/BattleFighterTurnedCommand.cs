/*
 * Reports a fighter turning in place. Execute updates the client's fighter's action time and
 * facing and then fires the moved event, with no change of node. Get fills one shared instance and
 * takes the action time from the fighter at call time.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Events;

namespace ThePit.Logic.Network.Commands
{
	public class BattleFighterTurnedCommand : ServerCommand
	{
		public int FighterId;

		public FighterAction Action;

		public Direction Facing;

		public int ActionTime;

		private static readonly BattleFighterTurnedCommand _cache;

		public override byte TypeIdentityByte
		{
			get
			{
				return 117;
			}
		}

		protected override int GetCacheBufferSize()
		{
			// Four bytes of id, one byte each for action and facing, and four bytes of action time
			// make 10.
			return 10;
		}

		static BattleFighterTurnedCommand()
		{
			BattleFighterTurnedCommand._cache = new BattleFighterTurnedCommand();
		}

		public BattleFighterTurnedCommand()
		{
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			this.FighterId = data.GetInt();
			this.Action = (FighterAction)data.GetByte();
			this.Facing = (Direction)data.GetByte();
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
			fighter.Facing = this.Facing;
			// A turn fires the same FighterMovedEventArgs type that BattleFighterMovedCommand
			// fires, here with the fighter's node unchanged.
			client.FireEvent(new FighterMovedEventArgs(battle, fighter.MyFighter, this.Action, this.ActionTime));
		}

		public static BattleFighterTurnedCommand Get(FighterInstance fighter, FighterAction action, Direction facing)
		{
			BattleFighterTurnedCommand._cache.Cache = null;
			BattleFighterTurnedCommand._cache.FighterId = fighter.Id;
			BattleFighterTurnedCommand._cache.Action = action;
			BattleFighterTurnedCommand._cache.Facing = facing;
			BattleFighterTurnedCommand._cache.ActionTime = fighter.ActionTime;
			return BattleFighterTurnedCommand._cache;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(this.FighterId);
			data.Write((byte)this.Action);
			data.Write((byte)this.Facing);
			data.Write(this.ActionTime);
		}
	}
}

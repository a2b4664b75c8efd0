/*
 * Applies a fighter's move to the client's battle. On the server side, Get captures the fighter's
 * id, action, facing, destination coordinates and current action time in one shared instance. On
 * the client, Execute sets the action time and facing, moves the fighter between map nodes and
 * fires a moved event. Serialize and Deserialize share one field order.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Events;

namespace ThePit.Logic.Network.Commands
{
	public class BattleFighterMovedCommand : ServerCommand
	{
		public int FighterId;

		public FighterAction Action;

		public Direction Facing;

		public byte X;

		public byte Y;

		public int ActionTime;

		private static readonly BattleFighterMovedCommand _cache;

		public override byte TypeIdentityByte
		{
			get
			{
				return 115;
			}
		}

		protected override int GetCacheBufferSize()
		{
			return 12;
		}

		static BattleFighterMovedCommand()
		{
			BattleFighterMovedCommand._cache = new BattleFighterMovedCommand();
		}

		public BattleFighterMovedCommand()
		{
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			this.FighterId = data.GetInt();
			this.Action = (FighterAction)data.GetByte();
			this.Facing = (Direction)data.GetByte();
			this.X = data.GetByte();
			this.Y = data.GetByte();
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
			// Vacating the old node first keeps a move to the same coordinates from leaving that
			// node empty.
			if (fighter.MyLoc != null)
			{
				fighter.MyLoc.SetFighter(null);
			}
			BattleNode targetNode = battle.Map.GetNode(this.X, this.Y);
			targetNode.SetFighter(fighter);
			fighter.SetMyLoc(targetNode);
			client.FireEvent(new FighterMovedEventArgs(battle, fighter.MyFighter, this.Action, this.ActionTime));
		}

		public static BattleFighterMovedCommand Get(FighterInstance fighter, FighterAction action, Direction facing, BattleNode target)
		{
			BattleFighterMovedCommand._cache.Cache = null;
			BattleFighterMovedCommand._cache.FighterId = fighter.Id;
			BattleFighterMovedCommand._cache.Action = action;
			BattleFighterMovedCommand._cache.Facing = facing;
			// Coordinates are cut to a byte, so they must lie in 0 to 255; an X of 256 would be
			// sent as 0.
			BattleFighterMovedCommand._cache.X = (byte)target.X;
			BattleFighterMovedCommand._cache.Y = (byte)target.Y;
			// The action time sent is the fighter's value when Get runs, not one passed in.
			BattleFighterMovedCommand._cache.ActionTime = fighter.ActionTime;
			return BattleFighterMovedCommand._cache;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(this.FighterId);
			data.Write((byte)this.Action);
			data.Write((byte)this.Facing);
			data.Write(this.X);
			data.Write(this.Y);
			data.Write(this.ActionTime);
		}
	}
}

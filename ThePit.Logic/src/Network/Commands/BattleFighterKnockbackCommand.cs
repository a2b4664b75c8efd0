/*
 * Moves a knocked-back fighter on the client's battle map and reports it. Get fills one shared
 * instance with the target's current facing and the destination node's coordinates. Serialize and
 * Deserialize carry these fields in the same order. Execute vacates the target's old node, places
 * the target on the new node, applies the facing and fires a knockback event, with the attacker
 * optional throughout.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Events;

namespace ThePit.Logic.Network.Commands
{
	public class BattleFighterKnockbackCommand : ServerCommand
	{
		public int AttackerId;

		public int TargetId;

		public Direction TargetFacing;

		public byte TargetX;

		public byte TargetY;

		private static readonly BattleFighterKnockbackCommand _cache;

		public override byte TypeIdentityByte
		{
			get
			{
				return 119;
			}
		}

		protected override int GetCacheBufferSize()
		{
			return 11;
		}

		static BattleFighterKnockbackCommand()
		{
			BattleFighterKnockbackCommand._cache = new BattleFighterKnockbackCommand();
		}

		public BattleFighterKnockbackCommand()
		{
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			this.AttackerId = data.GetInt();
			this.TargetId = data.GetInt();
			this.TargetFacing = (Direction)data.GetByte();
			this.TargetX = data.GetByte();
			this.TargetY = data.GetByte();
		}

		public override void Execute(IPitClient client)
		{
			PitBattle battle = client.MyBattle;
			if (battle == null)
			{
				return;
			}
			PitBattleFighters fighters = battle.Fighters;
			FighterInstance target = fighters.Get(this.TargetId);
			if (target == null)
			{
				return;
			}
			FighterInstance attacker = fighters.Get(this.AttackerId);
			target.Facing = this.TargetFacing;
			BattleNode currentNode = target.MyLoc;
			BattleNode targetNode = battle.Map.GetNode(this.TargetX, this.TargetY);
			// The old node is cleared before the new one is set, so a knockback onto the node the
			// fighter already holds leaves it in place instead of emptying it.
			if (currentNode != null)
			{
				currentNode.SetFighter(null);
			}
			targetNode.SetFighter(target);
			target.SetMyLoc(targetNode);
			client.FireEvent(new FighterKnockbackEventArgs(battle, (attacker == null ? null : attacker.MyFighter), target.MyFighter));
		}

		public static BattleFighterKnockbackCommand Get(FighterInstance attacker, FighterInstance target, BattleNode targetNode)
		{
			BattleFighterKnockbackCommand._cache.Cache = null;
			// No attacker is encoded as int.MinValue. On the client, an id that finds no fighter
			// becomes a null attacker in the event rather than stopping Execute.
			BattleFighterKnockbackCommand._cache.AttackerId = (attacker == null ? -2147483648 : attacker.Id);
			BattleFighterKnockbackCommand._cache.TargetId = target.Id;
			BattleFighterKnockbackCommand._cache.TargetFacing = target.Facing;
			BattleFighterKnockbackCommand._cache.TargetX = (byte)targetNode.X;
			BattleFighterKnockbackCommand._cache.TargetY = (byte)targetNode.Y;
			return BattleFighterKnockbackCommand._cache;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(this.AttackerId);
			data.Write(this.TargetId);
			data.Write((byte)this.TargetFacing);
			data.Write(this.TargetX);
			data.Write(this.TargetY);
		}
	}
}

/*
 * Relocates a pushed fighter on the client's battle map. Get stores the attacker and target ids
 * and the destination node's coordinates in one shared instance. Execute moves the target from its
 * current node to that destination and fires a pushed event. Unlike a knockback, no facing is sent
 * and an attacker is required.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Events;

namespace ThePit.Logic.Network.Commands
{
	public class BattleFighterPushedCommand : ServerCommand
	{
		public int AttackerId;

		public int TargetId;

		public byte X;

		public byte Y;

		private static readonly BattleFighterPushedCommand _cache;

		public override byte TypeIdentityByte
		{
			get
			{
				return 123;
			}
		}

		protected override int GetCacheBufferSize()
		{
			return 10;
		}

		static BattleFighterPushedCommand()
		{
			BattleFighterPushedCommand._cache = new BattleFighterPushedCommand();
		}

		public BattleFighterPushedCommand()
		{
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			this.AttackerId = data.GetInt();
			this.TargetId = data.GetInt();
			this.X = data.GetByte();
			this.Y = data.GetByte();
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
			// If the attacker can't be found, the target is left where it is; the push is applied
			// only when both fighters resolve.
			if (attacker == null)
			{
				return;
			}
			BattleNode currentNode = target.MyLoc;
			BattleNode targetNode = battle.Map.GetNode(this.X, this.Y);
			// Clearing the old node before setting the new one keeps a push onto the current node
			// from removing the fighter.
			if (currentNode != null)
			{
				currentNode.SetFighter(null);
			}
			targetNode.SetFighter(target);
			target.SetMyLoc(targetNode);
			client.FireEvent(new FighterPushedEventArgs(battle, attacker.MyFighter, target.MyFighter));
		}

		public static BattleFighterPushedCommand Get(FighterInstance attacker, FighterInstance target, BattleNode targetNode)
		{
			// Each call overwrites the shared instance, so the result must be sent before the next
			// Get.
			BattleFighterPushedCommand._cache.Cache = null;
			BattleFighterPushedCommand._cache.AttackerId = attacker.Id;
			BattleFighterPushedCommand._cache.TargetId = target.Id;
			BattleFighterPushedCommand._cache.X = (byte)targetNode.X;
			BattleFighterPushedCommand._cache.Y = (byte)targetNode.Y;
			return BattleFighterPushedCommand._cache;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(this.AttackerId);
			data.Write(this.TargetId);
			data.Write(this.X);
			data.Write(this.Y);
		}
	}
}

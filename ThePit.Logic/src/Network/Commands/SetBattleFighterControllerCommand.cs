/*
 * Assigns which player controls a battle fighter. Get reads the fighter's current controller into
 * a shared static instance. On the client, Execute looks up the fighter and player, sets the
 * controller, and adopts that fighter's team when the controller is the local player.
 */
using System;
using NUtility.Shared.Network;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Players;

namespace ThePit.Logic.Network.Commands
{
	//-------------------
	public class SetBattleFighterControllerCommand : ServerCommand
	{
		public int FighterId, ControllerPlayerId;


		public override byte TypeIdentityByte
		{
			get { return PitCommandType.CommandSetBattleFighterController; }
		}

		protected override int GetCacheBufferSize()
		{
			return sizeof(int) * 2;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(FighterId);
			data.Write(ControllerPlayerId);
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			FighterId = data.GetInt();
			ControllerPlayerId = data.GetInt();
		}


		private static readonly SetBattleFighterControllerCommand _cache = new SetBattleFighterControllerCommand();
		public override void Execute(IPitClient client)
		{
			var battle = client.MyBattle;

			// Unlike the taunt command, this throws when the battle or the fighter is missing.
			if(battle == null)
				throw new Exception("Client is not in a battle");

			var fighter = battle.Fighters.Get(FighterId);

			if(fighter == null)
				throw new Exception("No fighter found with ID " + FighterId);

			fighter.ClientActionIsPending = false;

			var controller = client.Players.Get(ControllerPlayerId);

			// An unknown controller gets a placeholder player named "?LOADING?", so the fighter
			// can still reference it.
			if(controller == null)
			{
				controller = new PitPlayer(false) { Id = ControllerPlayerId, Name = "?LOADING?" };
				client.Players.Add(controller);
			}

			if(controller == client.MyPlayer)
				battle.MyTeamId = fighter.TeamId;

			fighter.Controller = controller;
		}

		/// <summary>
		/// fighter.Controller must be set, since its Id is read directly.
		/// </summary>
		public static SetBattleFighterControllerCommand Get(FighterInstance fighter)
		{
			_cache.Cache = null;
			_cache.FighterId = fighter.Id;
			_cache.ControllerPlayerId = fighter.Controller.Id;
			return _cache;
		}
	}
}

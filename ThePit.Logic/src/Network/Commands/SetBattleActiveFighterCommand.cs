/*
 * Starts a fighter's turn on the client. Execute clears every fighter's pending-action flag and
 * counts all positive action times down together until the active fighter reaches zero. It then
 * resolves or creates the controlling player and hands the turn state to the battle before firing
 * the active-turn event. Set copies these values from a server-side fighter.
 */
using System;
using NUtility.Shared.Network;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Events;
using ThePit.Logic.Players;

namespace ThePit.Logic.Network.Commands
{
	public class SetBattleActiveFighterCommand : ServerCommand
	{
		public int ActiveFighterId;

		public int ActiveFighterShotClock;

		public byte SpecialActionsRemaining;

		public bool FreeTurnMoveAction;

		public int ControllerPlayerId;

		public override byte TypeIdentityByte
		{
			get
			{
				return 135;
			}
		}

		protected override int GetCacheBufferSize()
		{
			return 14;
		}

		public SetBattleActiveFighterCommand()
		{
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			this.ActiveFighterId = data.GetInt();
			this.ActiveFighterShotClock = data.GetInt();
			this.SpecialActionsRemaining = data.GetByte();
			this.FreeTurnMoveAction = data.GetBool();
			this.ControllerPlayerId = data.GetInt();
		}

		public override void Execute(IPitClient client)
		{
			PitBattle battle = client.MyBattle;
			if (battle == null)
			{
				// Unlike the other battle commands, a missing battle or fighter throws here rather
				// than being ignored.
				throw new Exception("Client is not in a battle");
			}
			PitBattleFighters fighters = battle.Fighters;
			foreach (FighterInstance fighter in fighters.Values)
			{
				fighter.ClientActionIsPending = false;
			}
			FighterInstance activeFighter = fighters.Get(this.ActiveFighterId);
			if (activeFighter == null)
			{
				throw new Exception(string.Concat("No fighter found with ID ", this.ActiveFighterId));
			}
			// For example, an active fighter at 3 and another at 5 take three rounds and end at 0
			// and 2. A fighter at 1 reaches 0 after the first round and isn't lowered further. An
			// active fighter already at 0 or below skips the loop.
			while (activeFighter.ActionTime > 0)
			{
				foreach (FighterInstance fighter in fighters.Values)
				{
					if (fighter.ActionTime <= 0)
					{
						continue;
					}
					fighter.SetActionTime(fighter.ActionTime - 1);
				}
			}
			activeFighter.SpecialActionsRemaining = this.SpecialActionsRemaining;
			PitPlayer controller = client.Players.Get(this.ControllerPlayerId);
			if (controller == null)
			{
				controller = new PitPlayer(false)
				{
					Id = this.ControllerPlayerId,
					Name = "?LOADING?"
				};
				client.Players.Add(controller);
			}
			// Only a controller matching the client's own player sets the battle's team to the
			// active fighter's team.
			if (controller == client.MyPlayer)
			{
				battle.MyTeamId = activeFighter.TeamId;
			}
			battle.SetActiveFighter(activeFighter, this.ActiveFighterShotClock, this.FreeTurnMoveAction, controller);
			client.FireEvent(new FighterActiveTurnEventArgs(battle, activeFighter.MyFighter, controller));
		}

		public void Set(FighterInstance activeFighter)
		{
			this.Cache = null;
			this.ActiveFighterId = activeFighter.Id;
			this.ActiveFighterShotClock = activeFighter.ShotClock;
			this.SpecialActionsRemaining = activeFighter.SpecialActionsRemaining;
			this.FreeTurnMoveAction = activeFighter.FreeTurnMoveAction;
			this.ControllerPlayerId = activeFighter.Controller.Id;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(this.ActiveFighterId);
			data.Write(this.ActiveFighterShotClock);
			data.Write(this.SpecialActionsRemaining);
			data.Write(this.FreeTurnMoveAction);
			data.Write(this.ControllerPlayerId);
		}
	}
}

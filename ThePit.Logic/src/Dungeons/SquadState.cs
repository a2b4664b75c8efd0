/*
 * Holds a squad's current action, its timers and its pending move or follow target, and sends that
 * state to clients. The move and follow setters keep the two targets mutually exclusive. On the
 * server with a connected owner, they send a reused target command to that owner alone; Publish
 * instead sends the full state to everyone watching the squad's node. Action and protection
 * changes run OnChanged, which marks the cached per-action state commands stale so
 * GetSetStateCommand refills them before sending. ClientSet and ClientReset apply received state
 * without the checks the SetAction overloads make.
 */
using System;
using System.Collections.Generic;
using NUtility;
using NUtility.Shared;
using NUtility.Shared.Network;
using ThePit.Logic.Fighters;
using ThePit.Logic.Network.Commands;

namespace ThePit.Logic.Dungeons
{
	public class SquadState : SbMutable
	{
		public readonly PitSquad Squad;

		/// <summary>
		/// During ExitWorldMap this makes CanCancelAction false.
		/// </summary>
		public bool ForceExitMap;

		public readonly PitTimeComponent ActionTime = new PitTimeComponent();

		public readonly PitTimeComponent ProtectionTime = new PitTimeComponent();

		/// <summary>
		/// One reusable full-state command per action value, created on demand by
		/// GetSetStateCommand.
		/// </summary>
		private readonly Dictionary<SquadAction, SetSquadStateCommand> _setStateCommands =
			new Dictionary<SquadAction, SetSquadStateCommand>();

		private PitSquad _followTarget;

		private DungeonNode _moveTarget;

		private SquadMoveOption _moveOption;

		private SetSquadStateMoveTargetCommand _setMoveTargetCommand;

		/// <summary>
		/// Reusable clear-move commands, one per move option, indexed by the option's integer value
		/// and built on first use.
		/// </summary>
		private readonly SetSquadStateMoveTargetCommand[] _clearMoveCommands =
			new SetSquadStateMoveTargetCommand[3];

		private SetSquadStateFollowTargetCommand _clearFollowTargetCommand;
		private SetSquadStateFollowTargetCommand _setFollowTargetCommand;


		public bool CanCancelAction
		{
			get
			{
				if(Action == SquadAction.ExitWorldMap && ForceExitMap)
					return false;

				// An idle squad with a queued follow or move target also counts as cancellable.
				return Action.CanCancel() ||
					(Action.IsIdle() && (_followTarget != null || _moveTarget != null));
			}
		}

		public bool IsIdle
		{
			get { return Action.IsIdle(); }
		}

		public bool IsProtected
		{
			get { return ProtectionTime.IsActive; }
		}

		public bool IsGuarding
		{
			get { return Action.IsGuarding(); }
		}

		public bool IsFighting
		{
			get { return Action.IsFighting(); }
		}

		public bool IsMoving
		{
			get { return Action.IsMoving(); }
		}

		public string StatusText
		{
			get { return Action.GetName(); }
		}


		public SquadAction Action { get; private set; }

		public PitSquad FollowTarget
		{
			get { return _followTarget; }
		}

		public DungeonNode MoveTarget
		{
			get { return _moveTarget; }
		}

		public SquadMoveOption MoveOption
		{
			get { return _moveOption; }
		}


		public SquadState(PitSquad squad)
		{
			Squad = squad;
		}

		/// <summary>
		/// Returns true only when the stored target or option changes. During an uncancellable
		/// action the node becomes null, so the call can only clear the target. Example: with the
		/// same option and no current target, moving to the squad's own node returns false. Nodes
		/// from other dungeons are rejected, and a non-null node drops the follow target.
		/// </summary>
		public bool SetMoveTarget(DungeonNode node, SquadMoveOption option, bool refreshToClient)
		{
			if(!Action.IsIdle() && !Action.CanCancel())
				node = null;

			if(_moveOption == option)
			{
				if(_moveTarget == node)
					return false;

				if(_moveTarget == null && node == Squad.Node)
					return false;
			}

			if(node != null && node.Dungeon != Squad.MyDungeon)
				return false;


			_moveTarget = node;
			_moveOption = option;

			if(node != null)
				_followTarget = null;

			// The state is already updated at this point; only the owning player is told, and only
			// on the server while connected.
			if(!refreshToClient || !Squad.IsServer || !Squad.Player.IsConnected)
				return true;

			if(_moveTarget != null)
			{
				if(_setMoveTargetCommand == null)
					_setMoveTargetCommand = new SetSquadStateMoveTargetCommand();

				_setMoveTargetCommand.Set(Squad, _moveTarget, _moveOption);
				Squad.Player.Send(_setMoveTargetCommand);
			}
			else
			{
				var cmd = _clearMoveCommands[(int) _moveOption];

				if(cmd == null)
				{
					cmd = new SetSquadStateMoveTargetCommand();
					cmd.Set(Squad, null, _moveOption);
					_clearMoveCommands[(int) _moveOption] = cmd;
				}

				Squad.Player.Send(cmd);
			}

			return true;
		}

		/// <summary>
		/// Same rules as SetMoveTarget, plus a squad cannot follow itself; following clears the
		/// move target and its option.
		/// </summary>
		public bool SetFollowTarget(PitSquad target, bool refreshToClient)
		{
			if(!Action.IsIdle() && !Action.CanCancel())
				target = null;

			if(_followTarget == target || target == Squad)
				return false;

			_followTarget = target;

			if(target != null)
			{
				_moveTarget = null;
				_moveOption = SquadMoveOption.None;
			}

			if(!refreshToClient || !Squad.IsServer || !Squad.Player.IsConnected)
				return true;

			if(_followTarget == null)
			{
				if(_clearFollowTargetCommand == null)
				{
					_clearFollowTargetCommand = new SetSquadStateFollowTargetCommand();
					_clearFollowTargetCommand.Set(Squad, null);
				}

				Squad.Player.Send(_clearFollowTargetCommand);
			}
			else
			{
				if(_setFollowTargetCommand == null)
					_setFollowTargetCommand = new SetSquadStateFollowTargetCommand();

				_setFollowTargetCommand.Set(Squad, _followTarget);
				Squad.Player.Send(_setFollowTargetCommand);
			}

			return true;
		}

		public void ClearProtection()
		{
			ProtectionTime.Reset();
			OnChanged();
		}

		public void SetProtection(double totalSeconds)
		{
			ProtectionTime.Set(totalSeconds);
			OnChanged();
		}

		/// <summary>
		/// Only the two guarding actions change, keeping their fighting or idle part; other actions
		/// stay as they are and nothing is published.
		/// </summary>
		public void StopGuarding(bool publish = true)
		{
			if(Action == SquadAction.FightingAndGuarding)
			{
				SetAction(SquadAction.FightingNotGuarding);

				if(publish)
					Publish();
			}
			else
			{
				if(Action == SquadAction.IdleAndGuarding)
				{
					SetAction(SquadAction.IdleNotGuarding);

					if(publish)
						Publish();
				}
			}
		}

		/// <summary>
		/// Clears both targets without per-target notices, so the single Publish carries the
		/// result.
		/// </summary>
		public void CancelAllAction(bool publish = true)
		{
			SetFollowTarget(null, false);
			SetMoveTarget(null, SquadMoveOption.None, false);
			SetAction(SquadAction.IdleNotGuarding);

			if(publish)
				Publish();
		}

		public void GoIdle(bool publish = true)
		{
			SetAction(IsGuarding ? SquadAction.IdleAndGuarding : SquadAction.IdleNotGuarding);

			if(publish)
				Publish();
		}

		/// <summary>
		/// Untimed actions only; timed ones throw here and need the overload that takes a duration.
		/// </summary>
		public void SetAction(SquadAction action)
		{
			if(action == SquadAction.NULL)
				throw new ArgumentNullException("action");

			if(action.UseStatusTime())
				throw new Exception("Timed action! (" + action + ") Use Set(action, duration)");

			Action = action;

			ActionTime.Reset();

			OnChanged();
		}

		public void SetAction(SquadAction action, double durationSeconds)
		{
			if(action == SquadAction.NULL)
				throw new ArgumentNullException("action");

			if(!action.UseStatusTime())
				throw new Exception("Not a timed action! (" + action + ") Use Set(action)");

			Action = action;

			ActionTime.Set(durationSeconds);

			OnChanged();
		}

		/// <summary>
		/// Derives the action from direction and option without the checks SetAction makes.
		/// </summary>
		public void SetMoveAction(Direction dir, double durationSeconds, SquadMoveOption option)
		{
			Action = dir.GetSquadMoveAction(option);

			ActionTime.Set(durationSeconds);

			OnChanged();
		}

		public void ClientSet(
			SquadAction action,
			double totalSeconds,
			double remainingSeconds,
			double protectionTimeRemaining)
		{
			Action = action;

			ActionTime.Set(totalSeconds, remainingSeconds);
			ProtectionTime.Set(protectionTimeRemaining);

			OnChanged();
		}

		internal void ClientReset()
		{
			Action = SquadAction.NULL;
			ActionTime.Reset();
			ProtectionTime.Reset();

			OnChanged();
		}


		/// <summary>
		/// An existing command is refilled unless it was already filled in the current
		/// Environment.TickCount millisecond, so several sends in one tick reuse it. OnChanged's
		/// int.MinValue stamp forces a refill after any change.
		/// </summary>
		public ISbNetCommand GetSetStateCommand()
		{
			SetSquadStateCommand cmd;

			if(!_setStateCommands.TryGetValue(Action, out cmd))
			{
				cmd = new SetSquadStateCommand();

				_setStateCommands[Action] = cmd;

				cmd.Set(this);
			}
			else
				if(cmd.LastSetTickCount != Environment.TickCount)
					cmd.Set(this);

			return cmd;
		}

		public void Publish()
		{
			var node = Squad.Node;

			// A squad with no node publishes nothing.
			if(node != null)
				node.Dungeon.SendToWatchers(node, GetSetStateCommand());
		}

		protected override void OnChanged()
		{
			// Make sure the command gets updated
			foreach(var setStateCmd in _setStateCommands.Values)
				setStateCmd.LastSetTickCount = int.MinValue;

			base.OnChanged();
		}
	}
}

/*
 * Drives a Unity Animator from squad actions by turning each action into an integer state code and
 * writing it to an integer parameter, followed by a trigger. Set(int) is the single path to the
 * animator and drops any value equal to the last one written, so the trigger fires only on a real
 * change. Resetting _lastInt on disable makes the next Set after re-enabling reach the animator
 * again. IsMoving is recomputed from the code on every accepted change.
 */
using System;
using UnityEngine;
using Brarator.Unity;
using ThePit.Logic.Dungeons;

[DisallowMultipleComponent]
public class DungeonSquadAnimator : SbBehaviour {
	static readonly int
		INT_STATE_HASH = Animator.StringToHash("Int_State"),
		TRIGGER_STATE_HASH = Animator.StringToHash("Trigger_State");

	const int
		INT_IDLE = 0,
		INT_WALK = 1,
		INT_WALK_PREP = 11,
		INT_WALK_SLOW = 12,
		INT_FIGHT = 2,
		INT_GUARD = 3,
		INT_HARVEST = 4,
		INT_REST = 5,
		INT_SEARCH = 6,
		INT_TERROR = 7,
		INT_CONFUSED = 8,
		INT_EXIT = 10;

	
	Animator _animator;
	/// <summary>
	/// Int32.MinValue matches no state code, so the first Set after startup or OnDisable always
	/// goes through.
	/// </summary>
	int _lastInt = Int32.MinValue;

	public bool IsMoving { get; private set; }

	void Awake() {
		_animator = GetComponent<Animator>();
		// Puts the animator into idle as soon as the component exists.
		Set(SquadAction.IdleNotGuarding);
	}

	/// <summary>
	/// The cache is cleared here so that a state set while enabled is written again once the object
	/// is re-enabled.
	/// </summary>
	void OnDisable() {
		_lastInt = Int32.MinValue;
	}

	public void DoWalking() {
		Set(INT_WALK);
	}

	/// <summary>
	/// Next(15) yields 0 to 14, and six of those values pick a listed action. The other nine (0 to
	/// 3 and 10 to 14) fall to fighting, so fighting comes up 9 times in 15.
	/// </summary>
	public void SetRandomWorldMap() {
		var r = NUtility.Shared.RNG.R.Next(15);
		switch (r) {
			case 4:
				Set(SquadAction.IdleNotGuarding);
				break;
			case 5:
				Set(SquadAction.IdleAndGuarding);
				break;
			case 6:
				Set(SquadAction.Harvesting);
				break;
			case 7:
				Set(SquadAction.Resting);
				break;
			case 8:
				Set(SquadAction.Searching);
				break;
			case 9:
				Set(SquadAction.ExitWorldMap);
				break;
			default:
				Set(INT_FIGHT);
				break;
		}
	}

	public void Set(SquadAction action) {
		Set(GetInt(action));
	}

	void Set(int value) {
		if (_lastInt == value) {
			return;
		}
		_lastInt = value;

		// Fetches the Animator here when Set runs before Awake has cached it.
		if (_animator == null) {
			_animator = GetComponent<Animator>();
		}
		_animator.SetInteger(INT_STATE_HASH, value);
		_animator.SetTrigger(TRIGGER_STATE_HASH);

		// Only the plain, slow and preparing walk codes count as moving. A change to any other
		// code clears the flag.
		IsMoving = value == INT_WALK || value == INT_WALK_SLOW || value == INT_WALK_PREP;
	}

	static int GetInt(SquadAction action) {
		switch (action) {
			// Idle is the fallback for IdleNotGuarding and for every action without a case below.
			default:
				return INT_IDLE;
			case SquadAction.IdleAndGuarding:
			case SquadAction.StartingGuard:
				return INT_GUARD;
			case SquadAction.Attacking:
			case SquadAction.FightingNotGuarding:
			case SquadAction.FightingAndGuarding:
				return INT_FIGHT;
			case SquadAction.Searching:
				return INT_SEARCH;
			case SquadAction.ExitWorldMap:
			case SquadAction.LoggingOut:
				return INT_EXIT;
			case SquadAction.Resting:
				return INT_REST;
			case SquadAction.Confused:
			case SquadAction.Puzzled:
				return INT_CONFUSED;
			case SquadAction.Terrified:
				return INT_TERROR;
			case SquadAction.MovingNorth:
			case SquadAction.MovingSouth:
			case SquadAction.MovingEast:
			case SquadAction.MovingWest:
				return INT_WALK;
			// Moving a relic or a resource in any direction uses the slow walk, for example
			// MovingRelicEast gives 12.
			case SquadAction.MovingRelicNorth:
			case SquadAction.MovingRelicSouth:
			case SquadAction.MovingRelicEast:
			case SquadAction.MovingRelicWest:
			case SquadAction.MovingResourceNorth:
			case SquadAction.MovingResourceSouth:
			case SquadAction.MovingResourceEast:
			case SquadAction.MovingResourceWest:
				return INT_WALK_SLOW;
			case SquadAction.Harvesting:
				return INT_HARVEST;
		}
	}
}

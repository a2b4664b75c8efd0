/*
 * Plays a timed sequence of animation commands, set up in the Inspector, on one
 * PitCharacterAnimator so the results can be watched in a scene. Each CharacterAnimatorTesterEvent
 * is one step: a countdown in Delay, flags passed to the hit, death and attack calls, and an
 * optional object to show when the step fires. Update counts down only the current event. When
 * that event reaches zero, Update advances the index, shows the event's object and maps its
 * Animation value to a single animator call; attacks go through a new PitCombatEvent. After the
 * last event, if Loop is set, every event's Delay is restored from the value captured when it
 * first became current, and the sequence repeats.
 */
using System;
using UnityEngine;

[Serializable]
public class CharacterAnimatorTesterEvent
{
	public CharacterAnimatorTesterMethod Animation;
	public float Delay = 5f;
	/// <summary>
	/// -1 means no delay has been captured yet. Update copies Delay here when the event becomes
	/// current, so Reset can restore the countdown. For example, Delay 5 is captured as 5, counts
	/// down to about -0.01, then Reset sets it back to 5.
	/// </summary>
	private float _initialDelay = -1f;
	public bool IsCritical;
	public bool IsMiss;
	public bool IsDead;

	public GameObject ActivateOnStart;
	public PitCharacterAnimator OnHitEnemyTarget;
	public PitWeaponProjectile ProjectilePrefab;
	public GameObject ProjectileTarget;

	public float InitialDelay
	{
		get { return this._initialDelay; }
	}

	/// <summary>
	/// Called for every event when a loop restarts. It puts the countdown back and hides
	/// ActivateOnStart, so each pass shows that object only once its step fires.
	/// </summary>
	internal void Reset()
	{
		this.Delay = this._initialDelay;
		if (this.ActivateOnStart != null)
		{
			this.ActivateOnStart.SetActive(false);
		}
	}

	internal void OnStart()
	{
		if (this.ActivateOnStart != null)
		{
			this.ActivateOnStart.SetActive(true);
		}
	}

	internal void SetInitialDelay(float v)
	{
		this._initialDelay = v;
	}
}

public class CharacterAnimatorTester : MonoBehaviour
{
	public PitCharacterAnimator Animator;
	public PitCharacterWeapon MainHandPrefab;
	public PitCharacterWeapon OffhandPrefab;
	/// <summary>
	/// Played in list order, one at a time.
	/// </summary>
	public System.Collections.Generic.List<CharacterAnimatorTesterEvent> Events = new System.Collections.Generic.List<CharacterAnimatorTesterEvent>();
	public bool Loop = true;

	/// <summary>
	/// Index of the event counting down. It equals Events.Count once the last event has fired, and
	/// Update reads that as the end of the sequence.
	/// </summary>
	private int _currentEventIndex;

	/// <summary>
	/// Weapons are mounted first, so the load and attack steps have MainHandWeapon and
	/// OffhandWeapon to use.
	/// </summary>
	private void Start()
	{
		Animator.MountWeapons(
			MainHandPrefab,
			OffhandPrefab
			);
		Animator.DoIdle();
	}

	private void Update ()
	{
		if (Events.Count == 0)
			return;
		CharacterAnimatorTesterEvent currentEvent = _currentEventIndex >= Events.Count ? null : Events[_currentEventIndex];
		if (currentEvent == null)
		{
			// Without Loop, the tester stays idle from here on. With Loop, the first event starts
			// counting on the next frame.
			if (Loop)
			{
				_currentEventIndex = 0;
				foreach (CharacterAnimatorTesterEvent i in Events)
					i.Reset();
			}
			return;
		}
		// Captures the authored delay the first time this event is current, or again if Delay was
		// raised after that.
		if (currentEvent.InitialDelay < currentEvent.Delay)
			currentEvent.SetInitialDelay(currentEvent.Delay);
		// Any overshoot below zero is not carried into the next event's countdown.
		currentEvent.Delay -= Time.deltaTime;
		if (currentEvent.Delay <= 0f)
		{
			// The index moves before the dispatch, so each event fires once even if the animator
			// call below throws.
			_currentEventIndex += 1;
			currentEvent.OnStart();
			switch (currentEvent.Animation)
			{
			case CharacterAnimatorTesterMethod.DoIdle:
				Animator.DoIdle();
				break;
			case CharacterAnimatorTesterMethod.DoMoveEnded:
				Animator.DoMoveEnded();
				break;
			case CharacterAnimatorTesterMethod.DoShocked:
				Animator.DoShocked();
				break;
			case CharacterAnimatorTesterMethod.DoBurned:
				Animator.DoBurned();
				break;
			case CharacterAnimatorTesterMethod.DoStunned:
				Animator.DoStunned();
				break;
			case CharacterAnimatorTesterMethod.DoDeathFallForward:
				// Death steps pass false for isSilent, so death audio and effects play.
				Animator.DoDeathFallForward(currentEvent.IsCritical, false);
				break;
			case CharacterAnimatorTesterMethod.DoDeathFallBackward:
				Animator.DoDeathFallBackward(currentEvent.IsCritical, false);
				break;
			case CharacterAnimatorTesterMethod.DoDeathFallLeft:
				Animator.DoDeathFallLeft(currentEvent.IsCritical, false);
				break;
			case CharacterAnimatorTesterMethod.DoDeathFallRight:
				Animator.DoDeathFallRight(currentEvent.IsCritical, false);
				break;
			case CharacterAnimatorTesterMethod.DoTaunt:
				Animator.DoRandomTaunt();
				break;
			case CharacterAnimatorTesterMethod.DoPushedOther:
				Animator.DoPushedOther();
				break;
			case CharacterAnimatorTesterMethod.DoBlock:
				Animator.DoBlock();
				break;
			case CharacterAnimatorTesterMethod.DoDodgeLeft:
				Animator.DoDodgeLeft();
				break;
			case CharacterAnimatorTesterMethod.DoDodgeRight:
				Animator.DoDodgeRight();
				break;
			case CharacterAnimatorTesterMethod.DoDodgeBack:
				Animator.DoDodgeBack();
				break;
			case CharacterAnimatorTesterMethod.DoParry:
				Animator.DoParry();
				break;
			case CharacterAnimatorTesterMethod.DoWasHealed:
				Animator.DoWasHealed();
				break;
			case CharacterAnimatorTesterMethod.DoLoadMainWeapon:
				Animator.DoLoadWeapon(Animator.MainHandWeapon);
				break;
			case CharacterAnimatorTesterMethod.DoLoadOffhandWeapon:
				Animator.DoLoadWeapon(Animator.OffhandWeapon);
				break;
			case CharacterAnimatorTesterMethod.DoTurnLeft:
				// Movement, turn and push steps all use a moveTime of 1.
				Animator.DoTurnLeft(1f);
				break;
			case CharacterAnimatorTesterMethod.DoTurnRight:
				Animator.DoTurnRight (1f);
				break;
			case CharacterAnimatorTesterMethod.DoRunForward:
				Animator.DoRunForward(1f);
				break;
			case CharacterAnimatorTesterMethod.DoMoveForward:
				Animator.DoMoveForward(1f);
				break;
			case CharacterAnimatorTesterMethod.DoMoveBackward:
				Animator.DoMoveBackward(1f);
				break;
			case CharacterAnimatorTesterMethod.DoMoveLeft:
				Animator.DoMoveLeft(1f);
				break;
			case CharacterAnimatorTesterMethod.DoMoveRight:
				Animator.DoMoveRight(1f);
				break;
			case CharacterAnimatorTesterMethod.DoWasPushedForward:
				Animator.DoWasPushedForward(1f);
				break;
			case CharacterAnimatorTesterMethod.DoWasPushedBackward:
				Animator.DoWasPushedBackward(1f);
				break;
			case CharacterAnimatorTesterMethod.DoWasPushedLeft:
				Animator.DoWasPushedLeft(1f);
				break;
			case CharacterAnimatorTesterMethod.DoWasPushedRight:
				Animator.DoWasPushedRight(1f);
				break;
			case CharacterAnimatorTesterMethod.DoWasHitFromFront:
				// With IsDead set, the hit becomes a death in that direction instead of a hit
				// reaction.
				Animator.DoWasHitFromFront(currentEvent.IsCritical, currentEvent.IsDead);
				break;
			case CharacterAnimatorTesterMethod.DoWasHitFromBack:
				Animator.DoWasHitFromBack(currentEvent.IsCritical, currentEvent.IsDead);
				break;
			case CharacterAnimatorTesterMethod.DoWasHitFromLeft:
				Animator.DoWasHitFromLeft(currentEvent.IsCritical, currentEvent.IsDead);
				break;
			case CharacterAnimatorTesterMethod.DoWasHitFromRight:
				Animator.DoWasHitFromRight(currentEvent.IsCritical, currentEvent.IsDead);
				break;
			case CharacterAnimatorTesterMethod.AttackMainHand:
				{
					// The attack is driven through PitCombatEvent, with OnHitEnemyTarget as the
					// target character and ProjectileTarget passed on.
					PitCombatEvent ce = new PitCombatEvent(Animator, currentEvent.OnHitEnemyTarget, Animator.MainHandWeapon, currentEvent.IsCritical, currentEvent.IsMiss, null, null, currentEvent.ProjectileTarget);
					ce.Begin();
				}
				break;
			case CharacterAnimatorTesterMethod.AttackOffhand:
				{
					PitCombatEvent ce = new PitCombatEvent(Animator, currentEvent.OnHitEnemyTarget, Animator.OffhandWeapon, currentEvent.IsCritical, currentEvent.IsMiss, null, null, currentEvent.ProjectileTarget);
					ce.Begin();
				}
				break;
			case CharacterAnimatorTesterMethod.GuardOn:
				Animator.SetIsGuarding(true);
				break;
			case CharacterAnimatorTesterMethod.GuardOff:
				Animator.SetIsGuarding(false);
				break;
			}
		}
	}
}

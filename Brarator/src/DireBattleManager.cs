/*
 * Runs the battle scene. On awake it subscribes to fighter game events and defers each one into a
 * queue. Each update then plays at most one queued event, and only once every FighterController
 * reports it can execute events. When five or more events are waiting, it tells each controller
 * not to delay its next event. It keeps a map from PitFighter to its controller, filled through
 * SetFighterController and read by Get. It also keeps camera focus state as a last active fighter
 * and an optional override. OnBattleBegin sets the static map offsets used when blocking edge
 * prefabs are placed. Leaving battle mode, or having no battle, clears the queue and focus and
 * destroys every fighter object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NUtility.Shared;
using Brarator.Unity;
using ThePit.Logic.Battles;
using ThePit.Logic.Events;
using ThePit.Logic.Fighters;
using ThePit.Logic.Players;
using UnityEngine;

// Main driver and manager of the battle scene
public class DireBattleManager : SbManager<DireBattleManager>
{
    // The beginning height of each fighter.
    public static float CharactersY = .06f;

    // The position of the grid showing what map tiles arent selectable. Also the default position of effective move options.
    public static float BlockingGridY = .07f;

    // The position of the grid showing what map tiles are selectable to move to.
    public static float MoveGridY = .08f;

    // The position of the grid showing what map tiles are selectable to Dash to.
    public static float DashGridY = .09f;

    // The position of the grid showing what map tiles are selectable to Shadow Step to.
    public static float ShadowStepGridY = .1f;

    // Dimensions and position of a single tile in Unity.
    public const float TILE_SIZE = 3f;
    /// <summary>
    /// Equals 1.5. Adding it to the offset puts a tile's centre, not its corner, on the grid
    /// position.
    /// </summary>
    public const float HALF_TILE_SIZE = TILE_SIZE / 2f;
    /// <summary>
    /// World X of tile column 0, set in OnBattleBegin. For a map of size 10 it is -10 * 1.5 + 1.5 =
    /// -13.5, so column 9 lands at 9 * 3 - 13.5 = 13.5 and the grid is centred on the origin.
    /// </summary>
    public static float MapXOffset;
    public static float MapZOffset;
    
    // Tile Prefabs for the Battle Map, to be populated through the inspector.
    public BlockingTilePrefabs TilePrefabs = new BlockingTilePrefabs();

    // Focus of the SBC camera. Does not change unless there's a reason, and usually changed by events.
    private FighterController _focusOverride;

    // The fighter that last acted.
    private FighterController _lastActive;
    
    // The current focus of the SBC camera. If an override has been set, return that, otherwise return the last active
    // fighter.
    public static FighterController FocusedFighter => Instance == null ? null :
        Instance._focusOverride != null ? Instance._focusOverride :
        Instance._lastActive;

    // The override fofus, or null.
    public static FighterController FocusOverrideFighter => Instance == null ? null : Instance._focusOverride;
    
    // A record of all FighterControllers in the game. Key fighter, Value controller.
    private readonly Dictionary<PitFighter, FighterController> _fighters = new Dictionary<PitFighter, FighterController>();

    /// <summary>
    /// FIFO of deferred event handlers. The message callbacks fill it, OnManagerUpdate drains it
    /// one per frame, and Cleanup discards whatever is still unplayed.
    /// </summary>
    private readonly Queue<IQueuedEvent> _events = new Queue<IQueuedEvent>();
    
    /// <summary>
    /// Each event is queued rather than handled at once. It therefore runs only after earlier
    /// fighter reactions finish, as checked in OnManagerUpdate.
    /// </summary>
    protected override void OnManagerAwake()
    {
        MessageManager.Subscribe<FighterActiveTurnEventArgs>(this, e => QueueEvent(ExecuteOnFighterTurn, e));
        MessageManager.Subscribe<FighterAttackMissedEventArgs>(this, e => QueueEvent(ExecuteOnFighterAttackMissed, e));
        MessageManager.Subscribe<FighterDamagedTargetEventArgs>(this, e => QueueEvent(ExecuteOnFighterDamagedTarget, e));
        MessageManager.Subscribe<FighterHealedTargetEventArgs>(this, e => QueueEvent(ExecuteOnFighterHealedTarget, e));
        MessageManager.Subscribe<FighterHastedTargetEventArgs>(this, e => QueueEvent(ExecuteOnFighterHastedTarget, e));
        MessageManager.Subscribe<FighterMissedTargetEventArgs>(this, e => QueueEvent(ExecuteOnFighterMissedTarget, e));
        MessageManager.Subscribe<FighterMovedEventArgs>(this, e => QueueEvent(ExecuteOnFighterMoved, e));
        MessageManager.Subscribe<FighterDashEventArgs>(this, e => QueueEvent(ExecuteOnFighterDashed, e));
        MessageManager.Subscribe<FighterKnockbackEventArgs>(this, e => QueueEvent(ExecuteOnFighterKnockback, e));
        MessageManager.Subscribe<FighterPushedEventArgs>(this, e => QueueEvent(ExecuteOnFighterPushed, e));
        MessageManager.Subscribe<FighterTauntedEventArgs>(this, e => QueueEvent(ExecuteOnFighterTaunted, e));
        MessageManager.Subscribe<FighterWaitsEventArgs>(this, e => QueueEvent(ExecuteOnFighterWaits, e));
        MessageManager.Subscribe<FighterGuardsEventArgs>(this, e => QueueEvent(ExecuteOnFighterGuards, e));
        MessageManager.Subscribe<FighterRestsEventArgs>(this, e => QueueEvent(ExecuteOnFighterRests, e));
        MessageManager.Subscribe<FighterExitBattleEventArgs>(this, e => QueueEvent(ExecuteFighterExitBattle, e));
    }

    protected override void OnManagerStart() {  }
    
    protected override void OnManagerDestroy() {  }

    /// <summary>
    /// Dequeues at most one event per call, so a burst of events is spread over several frames.
    /// </summary>
    protected override void OnManagerUpdate()
    {
        // The scene is changing, just return.
        if (UiManager.IsLoadPending || UiManager.IsModeChangePending)
        {
            return;
        }

        // Any mode other than Battle runs Cleanup every frame. The count checks inside keep it
        // cheap once everything is already empty.
        switch (UiManager.Mode)
        {
            case ClientGameMode.Battle:
            {
                // NOT in a battle! Cleanup the scene and return.
                if (ClientManager.Battle == null)
                {
                    Cleanup();
                    return;
                }

                // There's events to play out
                if (_events.Count > 0)
                {
                    // The flag is recomputed before every dequeue. With 6 events waiting, the
                    // first two play fast; once 4 remain, normal delays return.
                    bool fastForward = _events.Count >= 5;
                    
                    // Everything has finished moving and animating...
                    if (_fighters.Values.All(o => o.CanExecuteEvents))
                    {
                        foreach (var fighter in _fighters.Values)
                        {
                            // The flag is set on every controller, not just the participants,
                            // before the next event runs.
                            fighter.DoNotDelayNextEvent = fastForward;                        
                        }

                        // Get the next event and fire it!
                        IQueuedEvent e = _events.Dequeue();
                        e.Execute();
                    }
                }
                
                break;
            }

            default:
            {
                Cleanup();
                break;
            }
        }
    }

    /// <summary>
    /// Shared by the update loop, OnBattleBegin and OnBattleEnd. It resets focus, drops unplayed
    /// events and destroys each controller's GameObject.
    /// </summary>
    private void Cleanup()
    {
        _focusOverride = null;
        _lastActive = null;
        
        if (_events.Count > 0)
        {
            _events.Clear();
        }
        
        if (_fighters.Count > 0)
        {
            foreach (var fighter in _fighters.Values)
            {
                // A Unity object destroyed elsewhere compares equal to null, so this skips entries
                // whose object is already gone.
                if (fighter != null)
                {
                    Destroy(fighter.gameObject);
                }
            }

            _fighters.Clear();
        }
    }

    /// <summary>
    /// A second call for the same fighter replaces the stored controller without destroying the
    /// previous one.
    /// </summary>
    public void SetFighterController(PitFighter fighter, FighterController controller)
    {
        _fighters[fighter] = controller;
    }

    /// <summary>
    /// Records for each tile whether it is blocked. It places an edge prefab on each naturally
    /// blocked node that borders an open neighbour, then passes the blocked flags to the scene's
    /// MapSceneryObjects. Exceptions are logged and not rethrown, so any prefabs placed before the
    /// failure remain.
    /// </summary>
    public void PopulateBlockingObjects(PitBattle battle)
    {
        try
        {
            // Groups every placed prefab. It is created even when no prefab ends up being placed.
            GameObject parent = new GameObject("Map Blocking Instances");
            
            BattleMap map = battle.Map;
            int size = map.Size;
            
            // Jagged array indexed [y][x], the same order as map.GetNode(y, x).
            bool[][] nodeBlockedField = new bool[size][];
            
            for (int y = 0; y < size; y++)
            {
                nodeBlockedField[y] = new bool[size];

                for (int x = 0; x < size; x++)
                {
                    BattleNode node = map.GetNode(y, x);
                    // A missing node counts as blocked, so the scenery treats holes in the map the
                    // same as natural blockers.
                    nodeBlockedField[y][x] = node == null || node.IsNaturalBlocked;

                    if (node == null)
                    {
                        continue;
                    }
                    
                    // There are no blocking edges to make, skip
                    if (!NeedsBlockingEdges(node))
                    {
                        continue;
                    }

                    // Find the appropriate edge grid to place and place it.
                    GameObject blocker = TilePrefabs.GetEdge(
                        node.N == null || node.N.IsNaturalBlocked,
                        node.S == null || node.S.IsNaturalBlocked,
                        node.E == null || node.E.IsNaturalBlocked,
                        node.W == null || node.W.IsNaturalBlocked);

                    
                    // No prefab found, skip.
                    if (blocker == null)
                    {
                        // GetEdge returns null when the matching inspector field was left
                        // unassigned, and that node is silently skipped.
                        continue;
                    }

                    // Neighbours that are null or naturally blocked count as blocked sides. For
                    // example, a blocked node whose only open neighbour is east gets GetEdge(true,
                    // true, false, true), which is X_X_E_X.
                    GameObject instance = Instantiate(blocker);
                    // Parenting with worldPositionStays false, followed by setting the world
                    // position, leaves the instance exactly at the computed tile spot.
                    instance.transform.SetParent(parent.transform, false);
                    // Column x maps to world X and row y to world Z. On a size-10 map, node (0, 0)
                    // lands at (-13.5, 0.07, -13.5).
                    instance.transform.position = new Vector3(node.X * TILE_SIZE + MapXOffset, BlockingGridY, node.Y * TILE_SIZE + MapZOffset);
                }
            }

            // If the scene has no MapSceneryObjects, the blocked flags are simply not used.
            MapSceneryObjects scenery = FindObjectOfType<MapSceneryObjects>();
            if (scenery != null)
            {
                scenery.Populate(nodeBlockedField, parent, MapXOffset, MapZOffset);
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(ex);
        }
    }

    /// <summary>
    /// DelayPrint is set when the event is queued. Most handlers clear it when they play. The
    /// damage, heal, haste and missed-target handlers leave it set, as does any event skipped by
    /// SkipEvents.
    /// </summary>
    private void QueueEvent<T>(Action<T> action, T state) where T : GameEventArgs
    {
        state.DelayPrint = true;
        _events.Enqueue(new QueuedEvent<T>(action, state));
    }

    // Delegate for whenever a battle begins!
    public static void OnBattleBegin(PitBattle battle)
    {
        if (Instance != null)
        {
            Instance.Cleanup();
        }

        BattleMap map = battle.Map;
        
        // The offsets are static, so they are updated even when no manager instance exists. They
        // are set before DireSceneManager.Load runs.
        MapXOffset = MapZOffset = -map.Size * HALF_TILE_SIZE + HALF_TILE_SIZE;
        
        if (Instance != null)
        {
            DireSceneManager.Load(battle);
        }
    }

    // Delegate for whenever a battle ends!
    public static void OnBattleEnd()
    {
        if (Instance != null)
        {
            Instance.Cleanup();
        }
    }

    // Can include natural blockers iff one of the natural blockers has a non-natural block.
    private static bool NeedsBlockingEdges(BattleNode node)
    {
        // Returns true only for a naturally blocked node with at least one existing neighbour that
        // is not naturally blocked. The inside of a solid wall, whose neighbours are all blocked
        // or missing, gets no prefab.
        if (node == null || !node.IsNaturalBlocked)
        {
            return false;
        }

        if (node.N != null && !node.N.IsNaturalBlocked)
        {
            return true;
        }

        if (node.S != null && !node.S.IsNaturalBlocked)
        {
            return true;
        }
        
        if (node.E != null && !node.E.IsNaturalBlocked)
        {
            return true;
        }
        
        if (node.W != null && !node.W.IsNaturalBlocked)
        {
            return true;
        }

        return false;
    }

    // Sets the SBC camera to focus on this fighter iff there currently isn't an override in place. This is just a
    // "polite" Focus call.
    public static void Focus(PitFighter fighter)
    {
        // Get returns null for an unregistered fighter. The overload below then sets _lastActive
        // to null and leaves the camera alone.
        Focus(Get(fighter));
    }
    
    // Sets the SBC camera to focus on this fighter.
    private static void Focus(FighterController active)
    {
        // _lastActive is updated before the override check. FocusedFighter therefore falls back to
        // the latest active fighter once the override is cleared.
        Instance._lastActive = active;
        if (active == null)
        {
            return;
        }

        // An override blocks this camera move unless the override is this same controller.
        if (Instance._focusOverride != null && Instance._focusOverride != active)
        {
            return;
        }
        
        FighterInstance fInstance = active.MyInstance;
        if (fInstance == null)
        {
            return;
        }
        
        PitPlayer player = ClientManager.MyPlayer;
        // True when the local player either owns or controls the fighter.
        bool isMyFighter = fInstance.MyOwner == player || fInstance.Controller == player;
        DireCameraManager.SetBattleModeFocus(active.Top, active.Top, isMyFighter, false, true);
    }
    
    // Hides all health bars. Used whenever players have multiple choices.
    public static void HideAllHealthBars(FighterInstance exclude = null)
    {
        if (Instance == null)
        {
            return;
        }

        foreach (var fighter in Instance._fighters.Values)
        {
            // With no exclude, every health bar is hidden. Otherwise the controller whose instance
            // matches exclude keeps its bar.
            if (exclude == null || fighter.MyInstance != exclude)
            {
                fighter.SetOverrideHideHealthBar(true);
            }
        }
    }

    // Show all health bars.
    public static void ShowAllHealthBars()
    {
        if (Instance == null)
        {
            return;
        }

        foreach (var fighter in Instance._fighters.Values)
        {
            fighter.SetOverrideHideHealthBar(false);
        }
    }

    /// <summary>
    /// A null controller clears the override and refocuses on the battle's active fighter through
    /// the polite Focus. A non-null controller sets the override and moves the camera immediately,
    /// passing false where Focus passes isMyFighter.
    /// </summary>
    public static void OverrideCameraFocus(FighterController controller)
    {
        if (controller == null)
        {
            Instance._focusOverride = null;
            PitBattle battle = ClientManager.Battle;
            if (battle != null && battle.ActiveFighter != null)
            {
                Focus(battle.ActiveFighter.MyFighter);
            }
        }
        else
        {
            Instance._focusOverride = controller;
            DireCameraManager.SetBattleModeFocus(controller.Top, controller.Top, false, true, true);
        }
        
    }
    
    // The following methods are called when a fighter has begun their turn.
    #region OnFighterTurn
    private static void ExecuteOnFighterTurn(FighterActiveTurnEventArgs e)
    {
        FighterController controller = Get(e.Fighter);
        // The event is consumed with no effect when the controller is unknown or flagged to skip
        // events.
        if (SkipEvents(controller))
        {
            return;
        }
        
        e.DelayPrint = false;

        // Most handlers call SetNextEventsTimeout on every participant before the reaction. The
        // pushed and taunted handlers do not.
        controller.SetNextEventsTimeout();
        controller.OnMyTurnBegins();
        Focus(controller);
    }
    #endregion
    #region OnFighterAttackMissed
    private static void ExecuteOnFighterAttackMissed(FighterAttackMissedEventArgs e)
    {
        FighterController controller = Get(e.Fighter);
        if (SkipEvents(controller))
        {
            return;
        }

        e.DelayPrint = false;
        
        controller.SetNextEventsTimeout();
        controller.OnAttackMissed(e);
    }

    #endregion 
    #region OnFighterDamagedTarget

    /// <summary>
    /// Both attacker and target must be registered and not skipping events. Both get a timeout
    /// before the attacker's reaction runs.
    /// </summary>
    private static void ExecuteOnFighterDamagedTarget(FighterDamagedTargetEventArgs e)
    {
        FighterController attacker = Get(e.Fighter);
        if (SkipEvents(attacker))
        {
            return;
        }

        FighterController target = Get(e.Target);
        if (SkipEvents(target))
        {
            return;
        }
        
        attacker.SetNextEventsTimeout();
        target.SetNextEventsTimeout();
        attacker.OnDamagedTarget(e, target);

        if (target.IsDead)
        {
            // When the hit kills the target, the attacker taunts on a counter-attack or a
            // critical. Otherwise it taunts only when Next(4) returns 0. The last argument is 2
            // plus twice NextFloat().
            if (e.IsCounterAttack || e.IsCritical || RNG.R.Next(4) == 0)
            {        
                DireAudioManager.PlayOnTaunt(attacker.gameObject, attacker.MyFighter, 2f + RNG.R.NextFloat() * 2);
            }
        }
    }
    #endregion
    #region OnFighterHealedTarget
    /// <summary>
    /// Same two-participant pattern as the damage handler, ending in the attacker's heal reaction.
    /// </summary>
    private static void ExecuteOnFighterHealedTarget(FighterHealedTargetEventArgs e)
    {
        FighterController attacker = Get(e.Fighter);
        if (SkipEvents(attacker))
        {
            return;
        }

        FighterController target = Get(e.Target);
        if (SkipEvents(target))
        {
            return;
        }
        
        attacker.SetNextEventsTimeout();
        target.SetNextEventsTimeout();
        attacker.OnHealedTarget(e, target);
    }

    #endregion
    #region OnFighterHastedTarget

    /// <summary>
    /// Same two-participant pattern, ending in the attacker's haste reaction.
    /// </summary>
    private static void ExecuteOnFighterHastedTarget(FighterHastedTargetEventArgs e)
    {
        FighterController attacker = Get(e.Fighter);
        if (SkipEvents(attacker))
        {
            return;
        }

        FighterController target = Get(e.Target);
        if (SkipEvents(target))
        {
            return;
        }
        
        attacker.SetNextEventsTimeout();
        target.SetNextEventsTimeout();
        attacker.OnHastedTarget(e, target);
    }
    #endregion
    #region OnFighterMissedTarget
    /// <summary>
    /// Same two-participant pattern, ending in the attacker's missed-target reaction.
    /// </summary>
    private static void ExecuteOnFighterMissedTarget(FighterMissedTargetEventArgs e)
    {
        FighterController attacker = Get(e.Fighter);
        if (SkipEvents(attacker))
        {
            return;
        }

        FighterController target = Get(e.Target);
        if (SkipEvents(target))
        {
            return;
        }
        
        attacker.SetNextEventsTimeout();
        target.SetNextEventsTimeout();
        attacker.OnMissedTarget(e, target);
    }

    #endregion
    #region OnFighterMoved
    private static void ExecuteOnFighterMoved(FighterMovedEventArgs e)
    {
        FighterController controller = Get(e.Fighter);
        if (SkipEvents(controller))
        {
            return;
        }
        
        e.DelayPrint = false;
        
        controller.SetNextEventsTimeout();
        controller.OnMoved(e);
    }

    #endregion
    #region OnFighterDashed

    private static void ExecuteOnFighterDashed(FighterDashEventArgs e)
    {
        FighterController controller = Get(e.Fighter);        
        if (SkipEvents(controller))
        {
            return;
        }
        
        e.DelayPrint = false;
        
        controller.SetNextEventsTimeout();
        controller.OnDashed(e);
    }
    #endregion
    #region OnFighterKnockback

    private static void ExecuteOnFighterKnockback(FighterKnockbackEventArgs e)
    {
        FighterController controller = Get(e.Fighter);
        if (SkipEvents(controller))
        {
            return;
        }

        e.DelayPrint = false;
        
        controller.SetNextEventsTimeout();
        controller.OnKnockback(e);
    }

    #endregion
    #region OnFighterPushed
    /// <summary>
    /// The pusher comes from e.Attacker and the pushed fighter from e.Fighter. Both reactions run
    /// in that order.
    /// </summary>
    private static void ExecuteOnFighterPushed(FighterPushedEventArgs e)
    {
        FighterController attacker = Get(e.Attacker);
        if (SkipEvents(attacker))
        {
            return;
        }

        FighterController controller = Get(e.Fighter);
        if (SkipEvents(controller))
        {
            return;
        }

        e.DelayPrint = false;

        attacker.OnPushedOther(e);
        controller.OnWasPushed(e);
    }
    #endregion
    #region OnFighterTaunted
    /// <summary>
    /// The taunter reacts first, then the taunted target.
    /// </summary>
    private static void ExecuteOnFighterTaunted(FighterTauntedEventArgs e)
    {
        FighterController attacker = Get(e.Attacker);
        if (SkipEvents(attacker))
        {
            return;
        }

        FighterController target = Get(e.Target);
        if (SkipEvents(target))
        {
            return;
        }

        e.DelayPrint = false;

        attacker.OnTauntedOther(e);
        target.OnWasTaunted(e);
    }
    #endregion
    #region OnFighterWaits

    private static void ExecuteOnFighterWaits(FighterWaitsEventArgs e)
    {
        FighterController controller = Get(e.Fighter);
        if (SkipEvents(controller))
        {
            return;
        }
        
        e.DelayPrint = false;
        
        controller.SetNextEventsTimeout();
        controller.OnWaits(e);
    }
    #endregion
    #region OnFighterGuards

    private static void ExecuteOnFighterGuards(FighterGuardsEventArgs e)
    {
        FighterController controller = Get(e.Fighter);        
        if (SkipEvents(controller))
        {
            return;
        }

        e.DelayPrint = false;
        
        controller.SetNextEventsTimeout();
        controller.OnGuards(e);
    }
    #endregion
    #region OnFighterRests

    private static void ExecuteOnFighterRests(FighterRestsEventArgs e)
    {
        FighterController controller = Get(e.Fighter);
        if (SkipEvents(controller))
        {
            return;
        }

        e.DelayPrint = false;
        
        controller.SetNextEventsTimeout();
        controller.OnRests(e);
    }
    #endregion
    #region FighterExitBattle

    /// <summary>
    /// Only an unknown controller skips this event; the SkipEvents flag is not checked. A fighter
    /// who gave up plays a death fall and stays registered. One with no instance, or marked Hide,
    /// is destroyed and unregistered. Otherwise nothing happens.
    /// </summary>
    private static void ExecuteFighterExitBattle(FighterExitBattleEventArgs e)
    {
        FighterController fighter = Get(e.Fighter);
        if (fighter == null)
        {
            return;
        }

        e.DelayPrint = false;
        
        var myInstance = fighter.MyInstance;
        if (e.GaveUp)
        {
            fighter.DoDeathFallBackward(false, false);
        }
        else if (myInstance == null || e.Hide)
        {
            Destroy(fighter.gameObject);
            // Removing the entry keeps Get and Cleanup from returning or destroying the same
            // object again.
            Instance._fighters.Remove(e.Fighter);
        }
    }
    #endregion

    private static bool SkipEvents(FighterController fighter)
    {
        return fighter == null || fighter.SkipEvents;
    }
    
    // Returns all known fighter controllers.
    public static IEnumerable<FighterController> GetAllFighterControllers()
    {
        // Returns null without a manager instance. Otherwise it returns the dictionary's live
        // Values view, which changes as fighters are added or removed.
        return Instance == null ? null : Instance._fighters.Values;
    }
    
    // Get the FighterController for this fighter.
    public static FighterController Get(FighterInstance fighter)
    {
        return fighter == null ? null : Get(fighter.MyFighter);
    }
    
    // Get the FighterController for this fighter.
    public static FighterController Get(PitFighter fighter)
    {
        if (Instance == null || fighter == null)
        {
            return null;
        }

        FighterController controller;
        // On a miss, TryGetValue leaves controller at null.
        Instance._fighters.TryGetValue(fighter, out controller);
        
        return controller;
    }
    
    /// <summary>
    /// Non-generic, so one queue can hold events whose argument types differ.
    /// </summary>
    private interface IQueuedEvent
    {
        void Execute();
    }
    
    /// <summary>
    /// Pairs a handler with the args captured when the event was queued. It runs them together
    /// later, in queue order.
    /// </summary>
    private class QueuedEvent<T> : IQueuedEvent where T : GameEventArgs
    {
        private readonly Action<T> _onExecute;
        private readonly T _state;

        public QueuedEvent(Action<T> onExecute, T state)
        {
            _onExecute = onExecute;
            _state = state;
        }

        public void Execute()
        {
            _onExecute.Invoke(_state);
        }
    }
}

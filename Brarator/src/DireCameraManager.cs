/*
 * Drives the battle, dungeon, edit-fighter and world-map cameras each frame from LateUpdate.
 * LateUpdate enables only the camera for the visible world map or for the current UiManager.Mode,
 * then runs that mode's update. The static OnUiDrag and OnUiClick route pointer input the same
 * way, with the world map taking precedence over the mode. Drag, zoom and focus calls only write
 * static or instance state such as targets, offsets, heights and flags. The per-mode update reads
 * that state on the next frame, clamps it and eases the camera toward it.
 */
using System;
using Brarator.Unity;

public class DireCameraManager : Brarator.Unity.SbManager<DireCameraManager>
{
    /// <summary>
    /// Camera heights above the look-at point, shared because they are static. Both start at 28 and
    /// are clamped each frame: the dungeon to 5..100 and the world map to 3..100.
    /// </summary>
    private static float _dungeonCamHeight = 28;
    private static float _worldMapCamHeight = 28;
    /// <summary>
    /// Static so the setter can run with no instance present; it only reaches the instance when one
    /// exists.
    /// </summary>
    private static BattleModeCameraBehavior _battleModeBehavior;
    /// <summary>
    /// What the battle camera orbits and looks at; UpdateBattleMode applies nothing while either is
    /// null.
    /// </summary>
    private UnityEngine.GameObject _battleOrbitTarget;
    private UnityEngine.GameObject _battleLookAtTarget;
    /// <summary>
    /// Last targets passed with isPriority; UpdateBattleMode returns to them after 3 seconds of
    /// watching something else.
    /// </summary>
    private UnityEngine.GameObject _battlePriorityTarget;
    private UnityEngine.GameObject _battlePriorityLookAt;
    /// <summary>
    /// Set by SetBattleModeFocus or BattleModeSnapFocus and consumed once by UpdateBattleMode,
    /// which then aligns the orbit to the target's yaw.
    /// </summary>
    private bool _battleForceRotation;
    /// <summary>
    /// Seconds accumulated while the priority pair differs from the watched pair; reset to 0 by
    /// every SetBattleModeFocus and whenever the pairs match.
    /// </summary>
    private float _battleTimeNotWatchingPriority;

    public static BattleModeCameraBehavior BattleModeBehavior
    {
        get => _battleModeBehavior;
        set
        {
            // Assigning the current value returns early, so selecting Snap again does not rerun
            // the snap check.
            if (_battleModeBehavior == value)
            {
                return;
            }

            _battleModeBehavior = value;

            // Switching into Snap asks the instance to realign at once if the local player's
            // fighter is acting.
            if (_battleModeBehavior == BattleModeCameraBehavior.Snap && Instance != null)
            {
                Instance.BattleModeSnapFocus();
            }
        }
    }

    /// <summary>
    /// Spectate hands control to BattleModeSpectate; any other behavior clears the spectate
    /// overrides so the orbit and look-at targets set below apply.
    /// </summary>
    private void UpdateBattleMode()
    {
        if (BattleModeBehavior == BattleModeCameraBehavior.Spectate)
        {
            BattleModeSpectate();
            return;
        }

        BattleCamera.OverrideLookAt = null;
        BattleCamera.OverrideTarget = null;

        // Without both targets nothing is applied, and a pending forced rotation stays set for a
        // later frame.
        if (_battleOrbitTarget == null || _battleLookAtTarget == null)
        {
            return;
        }

        var galaxyChat = PanelManager.GetPanel<BattleHudPanel>();
        var topPanel = PanelManager.GetTopPanel();

        // Scroll zoom is read only when the battle HUD is the top panel or either panel is absent,
        // so scrolling inside another panel does not move the camera.
        if (galaxyChat == null || topPanel == null || galaxyChat == topPanel)
        {
            float scrollDelta = UnityEngine.Input.GetAxis("Mouse ScrollWheel");

            if (!NUtility.Shared.NFloat.IsNearZero(scrollDelta))
            {
                UnityEngine.Rect screenBounds = new UnityEngine.Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height);

                // Scroll is ignored while the cursor is outside the game window.
                if (screenBounds.Contains(UnityEngine.Input.mousePosition))
                {
                    var battleCamera = Instance.BattleCamera;

                    // A positive delta of 0.1 lowers both scales by 0.5; a negative delta raises
                    // them.
                    float zoomLevel = scrollDelta * 5;
                    battleCamera.OrbitDistanceScale -= zoomLevel;
                    battleCamera.OrbitHeightScale -= zoomLevel;
                }
            }
        }

        // If there's a priority spectate target that is not currently what we're spectating,
        // and it has been at least 3 seconds since a player acted, switch to the acting player.
        if (_battlePriorityTarget != null && _battlePriorityLookAt != null)
        {
            if (_battlePriorityTarget != _battleOrbitTarget || _battlePriorityLookAt != _battleLookAtTarget)
            {   _battleTimeNotWatchingPriority += UnityEngine.Time.deltaTime;
                // Example: at 0.5 seconds per frame with the priority pair unwatched, the total
                // reaches 3 on the sixth frame and the targets switch back. The next frame sees
                // the pairs equal and resets the timer.
                if (_battleTimeNotWatchingPriority >= 3)
                {
                    _battleOrbitTarget = _battlePriorityTarget;
                    _battleLookAtTarget = _battlePriorityLookAt;
                }
            }
            else
            {
                _battleTimeNotWatchingPriority = 0;
            }
        }

        // A forced rotation runs once: it turns the orbit to the target's yaw and resets both
        // scales to 1, undoing any scroll or drag zoom.
        if (_battleForceRotation)
        {
            _battleForceRotation = false;

            BattleCamera.OrbitYOffset = _battleOrbitTarget.transform.eulerAngles.y;
            BattleCamera.OrbitDistanceScale = 1;
            BattleCamera.OrbitHeightScale = 1;
        }

        // Targets are reassigned every frame, so a change to the fields shows on the next
        // LateUpdate.
        BattleCamera.OrbitTarget = _battleOrbitTarget.transform;
        BattleCamera.LookAtTarget = _battleLookAtTarget.transform;
    }

    /// <summary>
    /// Requests a forced rotation only when a battle has an active fighter controlled by the local
    /// player; otherwise the flag is left as it was.
    /// </summary>
    private void BattleModeSnapFocus()
    {
        ThePit.Logic.Battles.PitBattle battle = ClientManager.Battle;
        if (battle?.ActiveFighter == null)
        {   return;
        }

        ThePit.Logic.Players.PitPlayer p = ClientManager.MyPlayer;
        if (p == null)
        {   return;
        }

        if (battle.ActiveFighter.Controller != p)
        {   return;
        }

        // Reached from the BattleModeBehavior setter right after Snap is assigned, so this
        // evaluates to true there.
        _battleForceRotation = BattleModeBehavior == BattleModeCameraBehavior.Snap;
    }

    /// <summary>
    /// Places the camera at whichever SpectatePositions entry is nearest its current position,
    /// looking at OrbitFocus with the default FOV. With no entries, the camera target becomes
    /// OrbitFocus itself.
    /// </summary>
    private void BattleModeSpectate()
    {
        UnityEngine.GameObject closestPosition = null;
        float closestDistance = Single.MaxValue;

        UnityEngine.Vector3 myPosition = BattleCamera.transform.position;

        foreach (UnityEngine.GameObject spectatePosition in SpectatePositions)
        {
            float distance = UnityEngine.Vector3.Distance(myPosition, spectatePosition.transform.position);

            // The null test accepts the first entry whatever its distance; on a tie, a later entry
            // does not replace an earlier one.
            if (closestPosition == null || distance < closestDistance)
            {
                closestPosition = spectatePosition;
                closestDistance = distance;
            }
        }

        BattleCamera.TargetFOV = DefaultFOV;
        BattleCamera.OverrideLookAt = OrbitFocus.transform;
        BattleCamera.OverrideTarget = closestPosition == null ? OrbitFocus.transform : closestPosition.transform;
    }

    /// <summary>
    /// Does nothing when no instance exists. Forward rotation and the zoomed FOV apply only in
    /// Snap; in Spectate both are off.
    /// </summary>
    public static void SetBattleModeFocus(UnityEngine.GameObject orbitTarget, UnityEngine.GameObject lookAtTarget, bool forceForwardRotation = false, bool zoomFOV = false, bool isPriority = false)
    {
        if (Instance == null)
        {
            return;
        }

        bool snapping = BattleModeBehavior == BattleModeCameraBehavior.Snap;

        bool forceRot = forceForwardRotation && snapping;
        Instance._battleForceRotation = forceRot;

        Instance._battleOrbitTarget = orbitTarget;
        Instance._battleLookAtTarget = lookAtTarget;
        // Resetting the timer gives a new non-priority focus a full 3 seconds before
        // UpdateBattleMode returns to the priority target.
        Instance._battleTimeNotWatchingPriority = 0;
        Instance.BattleCamera.TargetFOV = snapping && zoomFOV ? Instance.ZoomInFOV : Instance.DefaultFOV;

        // Non-priority calls leave the stored priority pair unchanged.
        if (isPriority)
        {
            Instance._battlePriorityTarget = orbitTarget;
            Instance._battlePriorityLookAt = lookAtTarget;
        }
    }

    /// <summary>
    /// A drag in Spectate switches to Snap so the user takes manual control; through the setter
    /// this may also request a forced rotation.
    /// </summary>
    private static void OnUiDragBattle(UnityEngine.EventSystems.PointerEventData e)
    {
        if (BattleModeBehavior == BattleModeCameraBehavior.Spectate)
        {   BattleModeBehavior = BattleModeCameraBehavior.Snap;
        }

        var battleCamera = Instance.BattleCamera;

        if (battleCamera == null || !battleCamera.gameObject.activeSelf)
        {   return;
        }

        // Horizontal drag turns the orbit by 0.2 per pixel. Vertical drag zooms by 0.01 per pixel:
        // a drag with delta.y 50 lowers both scales by 0.5.
        battleCamera.OrbitYOffset += e.delta.x * 0.2f;

        float zoomDelta = e.delta.y * 0.01f;
        ZoomBattleCam(zoomDelta);
    }

    /// <summary>
    /// A positive delta lowers both orbit scales and a negative one raises them; nothing happens
    /// while the camera object is inactive.
    /// </summary>
    public static void ZoomBattleCam(float delta)
    {
        var battleCamera = Instance.BattleCamera;

        if (battleCamera == null || !battleCamera.gameObject.activeSelf)
        {   return;
        }

        battleCamera.OrbitDistanceScale -= delta;
        battleCamera.OrbitHeightScale -= delta;
    }

    /// <summary>
    /// Casts from the mouse position onto the battle grid layer up to 1000 units and passes the hit
    /// object to the battle HUD. Without the HUD, the click is dropped before any raycast.
    /// </summary>
    private static void OnUiClickBattle(UnityEngine.EventSystems.PointerEventData e)
    {
        var battleHud = PanelManager.GetPanel<BattleHudPanel>();
        if (battleHud == null)
        {   return;
        }

        var ray = Instance.BattleCamera.MyCamera.ScreenPointToRay(UnityEngine.Input.mousePosition);
        
        if (UnityEngine.Physics.Raycast(ray, out UnityEngine.RaycastHit hit, 1000, UiManager.LAYER_MASK_BattleGrid))
        {
            battleHud.OnBattleGridSelected(hit.transform.gameObject);
        }
    }

    /// <summary>
    /// _dungeonSnapbackTime is the Time.time from which automatic recentering may resume. The zoom
    /// flags stay set from button press until DungeonStopZoom.
    /// </summary>
    private static float _dungeonSnapbackTime;
    private static bool _dungeonZoomIn;
    private static bool _dungeonZoomOut;
    /// <summary>
    /// _dungeonTargetLookAt is where the camera should look; drags pan it and snapback resets it.
    /// _dungeonCurrentLookAt eases toward it.
    /// </summary>
    private static UnityEngine.Vector3 _dungeonTargetLookAt;
    private static UnityEngine.Vector3 _dungeonCurrentLookAt;
    private static bool _dungeonForceSnapback;
    /// <summary>
    /// Squad and node from the previous frame, used to detect a squad switch or a jump of two or
    /// more cells.
    /// </summary>
    private ThePit.Logic.Dungeons.PitSquad _lastSquad;
    private ThePit.Logic.Dungeons.DungeonNode _lastNode;

    /// <summary>
    /// Reads zoom input, applies held zoom buttons and clamps the height. It then decides whether
    /// to recentre on the selected squad and eases position and look-at toward the target.
    /// </summary>
    private void UpdateDungeonMode()
    {
        ThePit.Logic.Players.PitPlayer player = ClientManager.MyPlayer;
        if (player == null)
        {   return;
        }

        DungeonHudPanel dungeonHud = PanelManager.GetPanel<DungeonHudPanel>();
        SbPanel topPanel = PanelManager.GetTopPanel();

        // Any panel other than the dungeon HUD on top blocks zoom input and keeps postponing
        // snapback.
        bool isChatAboveDungeon = dungeonHud != null && topPanel != dungeonHud;

        if (isChatAboveDungeon)
        {
            DelayDungeonSnapback();
        }
        else
        {
            float scrollDelta = UnityEngine.Input.GetAxis("Mouse ScrollWheel");

            if (!NUtility.Shared.NFloat.IsNearZero(scrollDelta))
            {
                UnityEngine.Rect screenBounds = new UnityEngine.Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height);

                if (screenBounds.Contains(UnityEngine.Input.mousePosition))
                {
                    // A scroll of 0.1 lowers the height by 4. Any zoom input pushes snapback 2.5
                    // seconds further out.
                    _dungeonCamHeight -= scrollDelta * 40;

                    DelayDungeonSnapback();
                }
            }

            if (UnityEngine.Input.touchCount == 2)
            {
                UnityEngine.Touch tZero = UnityEngine.Input.GetTouch(0);
                UnityEngine.Touch tOne = UnityEngine.Input.GetTouch(1);

                UnityEngine.Vector2 tZeroPrevious = tZero.position - tZero.deltaPosition;
                UnityEngine.Vector2 tOnePrevious = tOne.position - tOne.deltaPosition;
                float previousDistance = (tZeroPrevious - tOnePrevious).magnitude;

                float currentDistance = (tZero.position - tOne.position).magnitude;

                // When the fingers move apart the distance grows, so diff is negative and the
                // height falls: a change from 200 to 220 pixels gives -20 times PinchZoomSpeed.
                float diff = previousDistance - currentDistance;
                var quality = Brarator.Unity.SbConfigManager.GetQuality();
                _dungeonCamHeight += diff * quality.PinchZoomSpeed;

                DelayDungeonSnapback();
            }
        }

        // Held zoom buttons move the height by 60 units per second; zoom-in wins if both flags are
        // set.
        if (_dungeonZoomIn)
        {
            _dungeonCamHeight -= 60 * UnityEngine.Time.deltaTime;
        }
        else if (_dungeonZoomOut)
        {
            _dungeonCamHeight += 60 * UnityEngine.Time.deltaTime;
        }

        if (_dungeonCamHeight < 5)
        {
            _dungeonCamHeight = 5;
        }
        else if (_dungeonCamHeight > 100)
        {
            _dungeonCamHeight = 100;
        }

        // Height changes above persist even when this returns early. Such a return also leaves
        // _dungeonForceSnapback set until a later frame reaches the end.
        DungeonSquadController squadController = DireDungeonManager.GetSelectedSquadController();
        if (squadController == null || !squadController.gameObject.activeSelf)
        {   return;
        }

        var squad = squadController.Squad;
        if (squad == null)
        {   return;
        }

        var node = squad.Node;
        if (node == null)
        {   return;
        }

        bool userInput = UnityEngine.Input.GetMouseButton(0) || UnityEngine.Input.GetMouseButton(1);
        // && binds tighter than ||, so a forced snapback always applies. The automatic one needs
        // the player setting, an elapsed delay and no held mouse button.
        bool snapback = _dungeonForceSnapback
            || player.Settings.DungeonCameraSnapback
            && UnityEngine.Time.time >= _dungeonSnapbackTime
            && !userInput;

        // Recentres on the squad on snapback, on the first frame, on a squad or dungeon change, or
        // when the node moves two or more cells in X or Y; a one-cell step keeps a manual pan in
        // place.
        if (snapback
            || _lastSquad == null
            || _lastNode == null
            || _lastSquad != squad
            || _lastNode.Dungeon != node.Dungeon
            || System.Math.Abs(node.X - _lastNode.X) >= 2
            || System.Math.Abs(node.Y - _lastNode.Y) >= 2)
        {
            _dungeonTargetLookAt = squadController.gameObject.transform.position;
        }

        _lastNode = node;
        _lastSquad = squad;

        // Keeps the look-at point within -175..15 on both X and Z, which also limits how far drags
        // can pan.
        if (_dungeonTargetLookAt.x < -175f)
        {
            _dungeonTargetLookAt.x = -175f;
        }
        else if (_dungeonTargetLookAt.x > 15)
        {
            _dungeonTargetLookAt.x = 15;
        }

        if (_dungeonTargetLookAt.z < -175)
        {
            _dungeonTargetLookAt.z = -175;
        }
        else if (_dungeonTargetLookAt.z > 15)
        {
            _dungeonTargetLookAt.z = 15;

        }

        UnityEngine.Transform camTransform = DungeonCamera.transform;

        // The camera sits above and behind the look-at point: at height 28 it is 28 up and 35
        // further along Z.
        UnityEngine.Vector3 newTarget = _dungeonTargetLookAt;
        newTarget.y += _dungeonCamHeight;
        newTarget.z += _dungeonCamHeight * 1.25f;

        // Within 0.01 the camera is placed exactly, ending endless tiny lerp steps. Otherwise it
        // moves deltaTime*2 of the remaining distance, for example a fifth on a 0.1-second frame;
        // Lerp clamps the factor at 1.
        if (_dungeonForceSnapback || UnityEngine.Vector3.Distance(camTransform.position, newTarget) < 0.01f)
        {
            camTransform.position = newTarget;
        }
        else
        {
            camTransform.position = UnityEngine.Vector3.Lerp(camTransform.position, newTarget, UnityEngine.Time.deltaTime * 2);
        }

        // The look-at eases a little faster than the position (2.5 against 2), and a forced
        // snapback sets both at once.
        if (_dungeonForceSnapback || UnityEngine.Vector3.Distance(_dungeonCurrentLookAt, _dungeonTargetLookAt) < 0.01f)
        {
            _dungeonCurrentLookAt = _dungeonTargetLookAt;
        }
        else
        {
            _dungeonCurrentLookAt = UnityEngine.Vector3.Lerp(_dungeonCurrentLookAt, _dungeonTargetLookAt, UnityEngine.Time.deltaTime * 2.5f);
        }

        camTransform.LookAt(_dungeonCurrentLookAt);

        // Clearing the flag here makes a forced snapback last exactly one completed frame.
        _dungeonForceSnapback = false;
    }

    /// <summary>
    /// Pans the target look-at by 0.1 per pixel, leaving Y unchanged, and delays snapback so the
    /// pan is not undone at once.
    /// </summary>
    private static void OnUiDragDungeon(UnityEngine.EventSystems.PointerEventData e)
    {
        DelayDungeonSnapback();

        _dungeonTargetLookAt.x += e.delta.x * 0.1f;
        _dungeonTargetLookAt.z += e.delta.y * 0.1f;
    }

    /// <summary>
    /// Each zoom control sets at most one of the two flags and counts as input that delays
    /// snapback.
    /// </summary>
    public static void DungeonStopZoom()
    {
        DelayDungeonSnapback();

        _dungeonZoomIn = false;
        _dungeonZoomOut = false;
    }

    public static void DungeonZoomIn()
    {
        DelayDungeonSnapback();

        _dungeonZoomIn = true;
        _dungeonZoomOut = false;
    }

    public static void DungeonZoomOut()
    {
        DelayDungeonSnapback();

        _dungeonZoomIn = false;
        _dungeonZoomOut = true;
    }

    /// <summary>
    /// Casts first against characters within 120 units, and ends there if the manager accepts the
    /// hit as a squad selection. Otherwise it casts against dungeon nodes within 1000 units and
    /// passes the hit and mouse button on.
    /// </summary>
    private static void OnUiClickDungeon(UnityEngine.EventSystems.PointerEventData e)
    {
        var manager = Brarator.Unity.SbManager<DireDungeonManager>.Instance;
        if (manager == null)
        {   return;
        }

        DungeonStopZoom();

        var ray = Instance.DungeonCamera.ScreenPointToRay(UnityEngine.Input.mousePosition);
        // The return value is ignored; a miss leaves hit at its default, so its transform is null
        // and the branch below is skipped.
        UnityEngine.Physics.Raycast(ray, out UnityEngine.RaycastHit hit, 120, UiManager.LAYER_MASK_Characters);

        if (hit.transform != null)
        {
            if (manager.OnDungeonSquadSelected(hit.transform.gameObject))
            {   return;
            }
        }

        // Reuses the same ray and overwrites hit.
        UnityEngine.Physics.Raycast(ray, out hit, 1000, UiManager.LAYER_MASK_DungeonNodes);

        if (hit.transform != null)
        {
            manager.OnDungeonGridSelected(hit.transform.gameObject, e.button);
        }
    }

    /// <summary>
    /// Sets the earliest automatic snapback to 2.5 seconds from now; calling this every frame keeps
    /// pushing it back.
    /// </summary>
    public static void DelayDungeonSnapback()
    {
        _dungeonSnapbackTime = UnityEngine.Time.time + 2.5f;
    }

    /// <summary>
    /// MinValue makes the time test pass. The force flag makes the next completed dungeon update
    /// jump the camera to the squad without easing.
    /// </summary>
    public static void ForceDungeonSnapback()
    {
        _dungeonSnapbackTime = Single.MinValue;
        _dungeonForceSnapback = true;
    }

    /// <summary>
    /// The eased look-at point and the user's drag offsets, kept within X -5..5 and Y -2.5..0.5.
    /// </summary>
    private static UnityEngine.Vector3 _editFighterLookAt;
    private static float _editFighterXOffset;
    private static float _editFighterYOffset;

    /// <summary>
    /// Aims at the active fighter's head-top X and Y and portrait look-at Z, lowered by the
    /// portrait camera's orthographic size. The podium camera goes 1 up and 2 along Z from that
    /// point, plus the drag offsets.
    /// </summary>
    private void UpdateEditFighterMode()
    {
        EditFighterHudPanel fighterHud = PanelManager.GetPanel<EditFighterHudPanel>();
        if (fighterHud == null)
        {   return;
        }

        FighterController activeFighterController = fighterHud.ActiveFighterController;
        if (activeFighterController == null)
        {   return;
        }

        UnityEngine.Vector3 camLookAt = activeFighterController.MP_HeadTop.transform.position;
        camLookAt.z = activeFighterController.MP_PortraitLookAt.transform.position.z;
        camLookAt.y -= PortraitCamera.orthographicSize;

        UnityEngine.Transform camTransform = PodiumCamera.transform;

        UnityEngine.Vector3 newTarget = new UnityEngine.Vector3(camLookAt.x + _editFighterXOffset, 1f + camLookAt.y + _editFighterYOffset, 2f + camLookAt.z);
        // Unlike the dungeon and world-map cameras, this always lerps and never snaps at 0.01
        // units.
        camTransform.position = UnityEngine.Vector3.Lerp(camTransform.position, newTarget, UnityEngine.Time.deltaTime * 2);

        _editFighterLookAt = UnityEngine.Vector3.Lerp(_editFighterLookAt, camLookAt, UnityEngine.Time.deltaTime * 1.5f);
        camTransform.LookAt(_editFighterLookAt);
    }

    private static void OnUiDragEditFighter(UnityEngine.EventSystems.PointerEventData e)
    {
        // Drags move the offsets opposite to the pointer at 0.02 per pixel: a 10-pixel rightward
        // drag lowers the X offset by 0.2.
        float newXOffset = _editFighterXOffset - e.delta.x * .02f;
        float newYOffset = _editFighterYOffset - e.delta.y * .02f;

        // A value at or beyond a bound is stored as the bound itself.
        if (newXOffset >= 5)
        {
            _editFighterXOffset = 5;
        }
        else if (newXOffset <= -5)
        {
            _editFighterXOffset = -5;
        }
        else
        {
            _editFighterXOffset = newXOffset;
        }

        if (newYOffset >= .5f)
        {
            _editFighterYOffset = .5f;
        }
        else if (newYOffset <= -2.5f)
        {
            _editFighterYOffset = -2.5f;
        }
        else
        {
            _editFighterYOffset = newYOffset;
        }
    }

    /// <summary>
    /// Clicks in edit-fighter mode have no camera effect.
    /// </summary>
    private static void OnUiClickEditFighter(UnityEngine.EventSystems.PointerEventData e)
    {
    }

    /// <summary>
    /// Pans like the dungeon view at 0.1 per pixel, but there is no snapback to delay.
    /// </summary>
    private static void OnUiDragWorldMap(UnityEngine.EventSystems.PointerEventData e)
    {
        _mapTargetLookAt.x += e.delta.x * 0.1f;
        _mapTargetLookAt.z += e.delta.y * 0.1f;
    }

    /// <summary>
    /// Which world-map zoom flag is held, plus the target and eased look-at points.
    /// </summary>
    private static bool _worldMapZoomOut;
    private static bool _worldMapZoomIn;
    private static UnityEngine.Vector3 _mapTargetLookAt;
    private static UnityEngine.Vector3 _mapCurrentLookAt;

    /// <summary>
    /// Follows UpdateDungeonMode but has no squad tracking or snapback. The height is clamped to
    /// 3..100 and the look-at to X -60..60 and Z -60..50, and the camera eases toward a point above
    /// and behind it.
    /// </summary>
    private void UpdateWorldMapMode()
    {
        ThePit.Logic.Players.PitPlayer player = ClientManager.MyPlayer;
        if (player == null)
        {   return;
        }

        SbPanel topPanel = PanelManager.GetTopPanel();

        // Zoom input is read only when no panel is on top or the top panel is marked
        // AlwaysOnBottom.
        bool isFullPanelAbove = topPanel != null && !topPanel.AlwaysOnBottom;

        if (!isFullPanelAbove)
        {
            float scrollDelta = UnityEngine.Input.GetAxis("Mouse ScrollWheel");

            if (!NUtility.Shared.NFloat.IsNearZero(scrollDelta))
            {
                UnityEngine.Rect screenBounds = new UnityEngine.Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height);

                if (screenBounds.Contains(UnityEngine.Input.mousePosition))
                {
                    _worldMapCamHeight -= scrollDelta * 40;
                }
            }

            if (UnityEngine.Input.touchCount == 2)
            {
                UnityEngine.Touch tZero = UnityEngine.Input.GetTouch(0);
                UnityEngine.Touch tOne = UnityEngine.Input.GetTouch(1);

                UnityEngine.Vector2 tZeroPrevious = tZero.position - tZero.deltaPosition;
                UnityEngine.Vector2 tOnePrevious = tOne.position - tOne.deltaPosition;
                float previousDistance = (tZeroPrevious - tOnePrevious).magnitude;

                float currentDistance = (tZero.position - tOne.position).magnitude;

                float diff = previousDistance - currentDistance;
                var quality = Brarator.Unity.SbConfigManager.GetQuality();
                _worldMapCamHeight += diff * quality.PinchZoomSpeed;
            }
        }

        // _worldMapZoomOut lowers the height here and _worldMapZoomIn raises it, each by 60 units
        // per second.
        if (_worldMapZoomOut)
        {
            _worldMapCamHeight -= 60 * UnityEngine.Time.deltaTime;
        }
        else if (_worldMapZoomIn)
        {
            _worldMapCamHeight += 60 * UnityEngine.Time.deltaTime;
        }

        if (_worldMapCamHeight < 3)
        {
            _worldMapCamHeight = 3;
        }
        else if (_worldMapCamHeight > 100)
        {
            _worldMapCamHeight = 100;
        }

        if (_mapTargetLookAt.x < -60)
        {
            _mapTargetLookAt.x = -60;
        }
        else if (_mapTargetLookAt.x > 60)
        {
            _mapTargetLookAt.x = 60;
        }

        if (_mapTargetLookAt.z < -60)
        {
            _mapTargetLookAt.z = -60;
        }
        else if (_mapTargetLookAt.z > 50)
        {
            _mapTargetLookAt.z = 50;

        }

        UnityEngine.Transform camTransform = WorldMapCamera.transform;

        UnityEngine.Vector3 newTarget = _mapTargetLookAt;
        newTarget.y += _worldMapCamHeight;
        newTarget.z += _worldMapCamHeight * 1.25f;

        if (UnityEngine.Vector3.Distance(camTransform.position, newTarget) < 0.01f)
        {
            camTransform.position = newTarget;
        }
        else
        {
            camTransform.position = UnityEngine.Vector3.Lerp(camTransform.position, newTarget, UnityEngine.Time.deltaTime * 2);
        }

        if (UnityEngine.Vector3.Distance(_mapCurrentLookAt, _mapTargetLookAt) < 0.01f)
        {
            _mapCurrentLookAt = _mapTargetLookAt;
        }
        else
        {
            _mapCurrentLookAt = UnityEngine.Vector3.Lerp(_mapCurrentLookAt, _mapTargetLookAt, UnityEngine.Time.deltaTime * 2.5f);
        }

        camTransform.LookAt(_mapCurrentLookAt);
    }

    public static void WorldMapStopZoom()
    {
        _worldMapZoomOut = false;
        _worldMapZoomIn = false;
    }

    /// <summary>
    /// Sets _worldMapZoomOut, which UpdateWorldMapMode uses to lower the camera height.
    /// </summary>
    public static void WorldMapZoomIn()
    {
        _worldMapZoomOut = true;
        _worldMapZoomIn = false;
    }

    /// <summary>
    /// Sets _worldMapZoomIn, which UpdateWorldMapMode uses to raise the camera height.
    /// </summary>
    public static void WorldMapZoomOut()
    {
        _worldMapZoomOut = false;
        _worldMapZoomIn = true;
    }


    /// <summary>
    /// The focus overloads chain fighter to squad to dungeon to map coordinates to a world
    /// position. A null at any step ends the chain without moving the camera.
    /// </summary>
    public static void SetWorldMapFocus(ThePit.Logic.Dungeons.PitSquad squad)
    {
        if (squad != null)
        {   SetWorldMapFocus(squad.MyDungeon);
        }
    }

    public static void SetWorldMapFocus(ThePit.Logic.Quests.PitQuest quest)
    {
        if (quest != null)
        {   SetWorldMapFocus(quest.TargetDungeon);
        }
    }
    public static void SetWorldMapFocus(ThePit.Logic.Fighters.PitFighter fighter)
    {
        if (fighter != null)
        {   SetWorldMapFocus(fighter.Squad);
        }
    }

    public static void SetWorldMapFocus(ThePit.Logic.Dungeons.PitDungeon dungeon)
    {
        if (dungeon != null)
        {   SetWorldMapFocus(dungeon.MapX, dungeon.MapY);
        }
    }

    public static void SetWorldMapFocus(float dungeonX, float dungeonY)
    {
        SetWorldMapFocus(GetWorldMapLocation(dungeonX, dungeonY));
    }

    public static UnityEngine.Vector3 GetWorldMapLocation(ThePit.Logic.Dungeons.PitDungeon dungeon)
    {
        return GetWorldMapLocation(dungeon.MapX, dungeon.MapY);
    }

    /// <summary>
    /// Mirrors map X about 2048 and centres map Y on 2048, scaling both by 0.024414062: (1024,
    /// 3072) gives about (25, 0.01, 25). When both coordinates are near zero, the result is the
    /// centre instead of (50, 0.01, -50).
    /// </summary>
    public static UnityEngine.Vector3 GetWorldMapLocation(float dungeonX, float dungeonY)
    {
        if (NUtility.Shared.NFloat.IsNearZero(dungeonX) && NUtility.Shared.NFloat.IsNearZero(dungeonY))
        {   return new UnityEngine.Vector3(0, 0.01f, 0);
        }

        return new UnityEngine.Vector3((2048 - dungeonX) * 0.024414062f, 0.01f, (dungeonY - 2048) * 0.024414062f);
    }

    /// <summary>
    /// Only sets the target; UpdateWorldMapMode clamps it and eases the camera toward it over the
    /// following frames.
    /// </summary>
    public static void SetWorldMapFocus(UnityEngine.Vector3 target)
    {
        _mapTargetLookAt = target;
    }

    /// <summary>
    /// Stops any held zoom, then casts within 120 units on the world-map layer. The click goes to a
    /// WorldMapObject on the hit object if it has one.
    /// </summary>
    private static void OnUiClickWorldMap(UnityEngine.EventSystems.PointerEventData e)
    {
        WorldMapStopZoom();

        var ray = Instance.WorldMapCamera.ScreenPointToRay(UnityEngine.Input.mousePosition);

        if (UnityEngine.Physics.Raycast(ray, out UnityEngine.RaycastHit hit, 120, UiManager.LAYER_MASK_WorldMap))
        {
            UnityEngine.GameObject go = hit.transform.gameObject;
            WorldMapObject worldObj = go.GetComponent<WorldMapObject>();
            if (worldObj != null)
            {
                worldObj.OnClick();
            }
        }
    }

    /// <summary>
    /// Returns null when no instance exists.
    /// </summary>
    public static UnityEngine.Transform WorldMapContainer
    {
        get
        {
            if (Instance == null)
            {   return null;
            }

            return Instance.WorldMapObjectContainer.transform;
        }
    }

    /// <summary>
    /// PortraitCamera is never enabled or disabled here; it supplies the orthographic size used to
    /// frame the fighter.
    /// </summary>
    public DireBattleCamera BattleCamera;
    public UnityEngine.Camera DungeonCamera;
    public UnityEngine.Camera PodiumCamera;
    public UnityEngine.Camera PortraitCamera;
    public UnityEngine.Camera WorldMapCamera;

    public UnityEngine.GameObject WorldMapObjectContainer;
    /// <summary>
    /// Candidate spots for Spectate; OrbitFocus is what spectating looks at, and the spot used when
    /// there are no candidates.
    /// </summary>
    public UnityEngine.GameObject[] SpectatePositions;
    public UnityEngine.GameObject OrbitFocus;

    /// <summary>
    /// SetBattleModeFocus uses ZoomInFOV only in Snap with zoomFOV set; Spectate always restores
    /// DefaultFOV.
    /// </summary>
    public float DefaultFOV = 60;
    public float ZoomInFOV = 40;

    protected override void OnManagerAwake()
    {
    }

    protected override void OnManagerStart()
    {
    }

    protected override void OnManagerDestroy()
    {
    }

    protected override void OnManagerUpdate()
    {
    }

    /// <summary>
    /// Running in LateUpdate means camera work sees positions after this frame's Update calls.
    /// While a load or mode change is pending, no camera is switched or moved. The world map wins
    /// over every mode; otherwise exactly one of the battle, dungeon and podium cameras is enabled,
    /// and unknown modes show the dungeon camera without updating it.
    /// </summary>
    private void LateUpdate()
    {
        if (UiManager.IsLoadPending || UiManager.IsModeChangePending)
        {
            return;
        }

        if (WorldMapManager.WorldMapIsVisible)
        {
            SbBehaviour.Disable(BattleCamera.gameObject);
            SbBehaviour.Disable(DungeonCamera.gameObject);
            SbBehaviour.Disable(PodiumCamera.gameObject);
            SbBehaviour.Enable(WorldMapCamera.gameObject, false);
            SbBehaviour.Enable(WorldMapObjectContainer, false);

            UpdateWorldMapMode();
        }
        else
        {
            SbBehaviour.Disable(WorldMapCamera.gameObject);
            SbBehaviour.Disable(WorldMapObjectContainer);

            switch (UiManager.Mode)
            {
                case ClientGameMode.Dungeon:
                    SbBehaviour.Disable(BattleCamera.gameObject);
                    SbBehaviour.Enable(DungeonCamera.gameObject, false);
                    SbBehaviour.Disable(PodiumCamera.gameObject);

                    UpdateDungeonMode();
                    break;
                case ClientGameMode.EditFighter:
                    SbBehaviour.Disable(BattleCamera.gameObject);
                    SbBehaviour.Disable(DungeonCamera.gameObject);
                    SbBehaviour.Enable(PodiumCamera.gameObject, false);

                    UpdateEditFighterMode();
                    break;
                case ClientGameMode.Battle:
                    SbBehaviour.Enable(BattleCamera.gameObject, false);
                    SbBehaviour.Disable(DungeonCamera.gameObject);
                    SbBehaviour.Disable(PodiumCamera.gameObject);

                    UpdateBattleMode();
                    break;
                default:
                    SbBehaviour.Disable(BattleCamera.gameObject);
                    SbBehaviour.Enable(DungeonCamera.gameObject, false);
                    SbBehaviour.Disable(PodiumCamera.gameObject);
                    break;
            }
        }
    }

    /// <summary>
    /// Enumeration is lazy, so Instance is checked when iteration starts. Yields the dungeon,
    /// podium, portrait and world-map cameras in that order; the battle camera is not among them.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<UnityEngine.Camera> GetAllCameras()
    {
        if (Instance == null)
        {
            yield break;
        }

        yield return Instance.DungeonCamera;
        yield return Instance.PodiumCamera;
        yield return Instance.PortraitCamera;
        yield return Instance.WorldMapCamera;
    }
    
    /// <summary>
    /// Routes a drag to the world map when it is visible, else to the current mode; other modes
    /// ignore drags.
    /// </summary>
    public static void OnUiDrag(UnityEngine.EventSystems.PointerEventData e)
    {   
        if (Instance == null)
        {   return;
        }

        if (WorldMapManager.WorldMapIsVisible)
        {
            OnUiDragWorldMap(e);
            return;
        }

        switch (UiManager.Mode)
        {
            case ClientGameMode.Dungeon:
                OnUiDragDungeon(e);
                break;
            case ClientGameMode.EditFighter:
                OnUiDragEditFighter(e);
                break;
            case ClientGameMode.Battle:
                OnUiDragBattle(e);
                break;
        }
    }

    public static void OnUiClick(UnityEngine.EventSystems.PointerEventData e)
    {   
        if (Instance == null)
        {   return;
        }

        // Only left and right clicks go on; any other button returns here.
        switch (e.button)
        {
            default:
                return;
            case UnityEngine.EventSystems.PointerEventData.InputButton.Left:
            case UnityEngine.EventSystems.PointerEventData.InputButton.Right:
                break;
        }

        // A pointer that was dragged does not count as a click, so releasing after a pan selects
        // nothing.
        if (e.dragging)
        {   return;
        }

        if (WorldMapManager.WorldMapIsVisible)
        {
            OnUiClickWorldMap(e);
            return;
        }

        switch (UiManager.Mode)
        {
            case ClientGameMode.Dungeon:
                OnUiClickDungeon(e);
                break;
            case ClientGameMode.EditFighter:
                OnUiClickEditFighter(e);
                break;
            case ClientGameMode.Battle:
                OnUiClickBattle(e);
                break;
        }
    }
}

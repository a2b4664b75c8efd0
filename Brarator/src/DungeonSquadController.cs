/*
 * Drives the on-map model of one squad in a dungeon: Refresh, or RefreshAsNotVisible, runs on the
 * squad set through SetSquad, picks a slot offset within the squad's node and hands off to
 * SetVisualState. SetVisualState grows or shrinks the model through a fade factor and then calls
 * DoMove. DoMove walks the model toward its node each frame, first to the edge shared with the
 * previous node and then to its slot. The node's client tracker holds slot assignments; this class
 * claims and releases its slot there. It also shares LastMoveDirection with the squad's client
 * data to rebuild a move when one endpoint node is missing, and creates highlight rings and boat
 * or horse models once, then only toggles them.
 */
using System;
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Battles;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Guilds;
using ThePit.Logic.Players;
using UnityEngine;

[DisallowMultipleComponent]
public class DungeonSquadController : SbBehaviour {
    /// <summary>
    /// FADE_MIN doubles as the arrival distance in DoMove: within 0.1 units of a target the model
    /// snaps onto it.
    /// </summary>
    private const float FADE_MIN = 0.1f;
    private const float FADE_MAX = 0.99f;
    /// <summary>
    /// Fade units per second; rising from FADE_MIN to FADE_MAX takes (0.99 - 0.1) / 2, about 0.45
    /// seconds.
    /// </summary>
    private const float FADE_SPEED = 2f;

    /// <summary>
    /// Base model scales by AI type, chosen in GetScale and multiplied by the fade factor.
    /// </summary>
    private static readonly Vector3 MINION_SCALE = new Vector3(0.9f, 0.9f, 0.9f);
    private static readonly Vector3 OFFICER_SCALE = new Vector3(1f, 1f, 1f);
    private static readonly Vector3 LEADER_SCALE = new Vector3(1.25f, 1.25f, 1.25f);
    private static readonly Vector3 DEITY_SCALE = new Vector3(1.6f, 1.6f, 1.6f);
    /// <summary>
    /// Added to a node center to give an idle look-at point straight along +z, so resting squads
    /// face one direction.
    /// </summary>
    private static readonly Vector3 IDLE_LOOK_AT_OFFSET = new Vector3(0f, 0f, 7f);

    public DungeonSquadAnimator Animator;
    public GameObject MP_Top;
    public GameObject Collider;
    public SkinnedMeshRenderer SkinnedMesh;

    /// <summary>
    /// Stamped with Time.frameCount on every SetVisualState call.
    /// </summary>
    public int LastActiveFrame { get; set; }

    /// <summary>
    /// World units per second for MoveTowards. A missing squad, player or node gives the base
    /// 5.555; staff get a flat 16.664999, three times base. Travel type adds 5.555 * (1 - mod): a
    /// mod of 1 adds nothing, a mod of 0.5 adds 2.7775 for 8.3325. Inside the squad's guild
    /// territory, or on a node whose portal leads to its guild hall dungeon, a further 0.83325 (15%
    /// of base) is added.
    /// </summary>
    public float MoveSpeed {
        get {
            if (this._squad == null || this._squad.Player == null) return 5.555f;
            DungeonNode node = this._squad.Node;
            if (node == null) return 5.555f;
            if (this._squad.Player.StaffMember) return 16.664999f;
            PitGuild guild = this._squad.Guild;
            if (guild != null) {
                if (node.TerritoryGuild == guild || node.PortalDestinationDungeon == guild.GuildHallDungeon) {
                    return 5.555f + 5.555f * (1f - this._currentTravelType.GetMoveSpeedMod()) + 0.83325f;
                }
            }
            return 5.555f + 5.555f * (1f - this._currentTravelType.GetMoveSpeedMod());
        }
    }

    /// <summary>
    /// World point the model settles at: the current node center plus the slot offset chosen in
    /// Refresh.
    /// </summary>
    public Vector3 TargetPosition { get { return this._currentNodeCenter + this._currentPositionOffset; } }

    public PitDungeon CurrentDungeon { get { return this._squad.MyDungeon; } }

    public DungeonNode CurrentNode { get { return this._squad.Node; } }

    public FighterAiType AiType { get { return this._squad.AiType; } }

    public PitSquad Squad { get { return this._squad; } }
    /// <summary>
    /// True while this controller steps the transform or while the animator still reports movement.
    /// </summary>
    public bool IsMoving { get { return this._isMoving || this.Animator.IsMoving; } }

    private PitSquad _squad;
    /// <summary>
    /// Fade factor multiplied into the scale: rises to 1 when shown, falls to 0 when hidden; starts
    /// at FADE_MIN so the first frame shows a small model.
    /// </summary>
    private float _fadeProgress = DungeonSquadController.FADE_MIN;
    private GameObject _ringRed;
    private GameObject _ringBlue;
    private GameObject _ringGreen;
    private GameObject _ringYellow;
    /// <summary>
    /// Slot offset from DungeonMath.SquadPositions, or zero while moving unseen.
    /// </summary>
    private Vector3 _currentPositionOffset;
    /// <summary>
    /// Node seen on the previous DoMove; a mismatch with CurrentNode starts a new walk.
    /// </summary>
    private DungeonNode _lastNode;
    private bool _isMoving;
    /// <summary>
    /// Point on the edge between previous and current nodes, walked to before the slot; used only
    /// while _useMoveHalfway is set.
    /// </summary>
    private Vector3 _moveHalfway;
    private Vector3 _currentNodeCenter;
    private bool _useMoveHalfway;
    private PitDungeon _lastDungeon;
    private GameObject _myBoat;
    private GameObject _myHorse;
    /// <summary>
    /// Travel type of the node last arrived at; read by MoveSpeed and SetVehicle.
    /// </summary>
    private MapTravelType _currentTravelType;

    /// <summary>
    /// Resets movement so the next DoMove treats the current node as a fresh arrival with no prior
    /// node, and gives up any slot held in the tracker.
    /// </summary>
    private void Clear() {
        this.StopMoving();
        this._lastNode = null;
        if (this._squad != null) this._squad.Client.LastMoveDirection = Direction.NULL;
        this.TryClearPositionTracker();
    }

    /// <summary>
    /// Destroys the ring objects, runs Clear so the tracker slot is released, then destroys this
    /// game object.
    /// </summary>
    public void DestroyAll() {
        if (this._ringRed != null) UnityEngine.Object.Destroy(this._ringRed);
        if (this._ringBlue != null) UnityEngine.Object.Destroy(this._ringBlue);
        if (this._ringGreen != null) UnityEngine.Object.Destroy(this._ringGreen);
        if (this._ringYellow != null) UnityEngine.Object.Destroy(this._ringYellow);
        this.Clear();
        UnityEngine.Object.Destroy(this.gameObject);
    }

    private void OnDisable() { this.Clear(); }
    private void OnDestroy() { this.Clear(); }

    public void SetSquad(PitSquad squad) { this._squad = squad; }

    /// <summary>
    /// Frees this squad's slot in the tracker of the node it last occupied, if there is one.
    /// </summary>
    private void TryClearPositionTracker() {
        if (this._squad == null) return;
        if (this._squad.Client.LastPositionTracker != null) this._squad.Client.LastPositionTracker.ClearPosition(this._squad);
    }

    /// <summary>
    /// Chooses this squad's slot index on its node, then updates scale, position and ring colour.
    /// The selected squad takes slot 0, or 1 when the node holds a relic, and holds no tracker
    /// slot. A squad without a slot on this node requests the next open one and registers it. A
    /// placed squad keeps its slot unless it is the local player's and sits beyond PlayerOther4
    /// while such a slot is free, or it sits on a resource slot of a node holding a resource. With
    /// no free slot nothing is updated this call.
    /// </summary>
    public void Refresh(PitPlayer myPlayer, PitSquad selectedSquad, bool snapToLocation) {
        DungeonNode node = this._squad.Node;
        PitPlayer player = this._squad.Player;
        DungeonNodeClientComponent positionTracker = this._squad.Client.LastPositionTracker;
        int pos;
        if (this._squad == selectedSquad) {
            pos = (node.Relic == null) ? 1 : 0;
            this.TryClearPositionTracker();
        } else if (positionTracker == null || positionTracker.Node != node) {
            pos = node.Client.GetNextOpenPosition(player == myPlayer);
            // An index at or past the end of SquadPositions means no slot is free.
            if (pos >= DungeonMath.SquadPositions.Length) return;
            this.TryClearPositionTracker();
            node.Client.SetPosition(this._squad, pos);
        } else {
            if (!positionTracker.TryGetPosition(this._squad, out pos)) {
                Debug.LogError("DungeonSquadController.Refresh " + this._squad + " LastPositionTracker doesn't have my position");
                return;
            }
            // Own squads pushed into later slots move forward once a slot up to PlayerOther4
            // opens.
            if (player == myPlayer && pos > (int)DungeonNodeClientComponent.EPosition.PlayerOther4) {
                int openPosition = node.Client.GetNextOpenPosition(true);
                if (openPosition <= (int)DungeonNodeClientComponent.EPosition.PlayerOther4 && openPosition != pos) {
                    this.TryClearPositionTracker();
                    node.Client.SetPosition(this._squad, openPosition);
                    pos = openPosition;
                }
            } else if (node.Resource != null && DungeonNodeClientComponent.IsResourcePosition(pos)) {
                pos = node.Client.GetNextOpenPosition(player == myPlayer);
                if (pos >= DungeonMath.SquadPositions.Length) return;
                this.TryClearPositionTracker();
                node.Client.SetPosition(this._squad, pos);
            }
        }
        this.SetVisualState(GetScale(this.AiType), DungeonMath.SquadPositions[pos], true, snapToLocation);
        // Ring colour: green for own squads, blue for friends, red for AI or PvP players, yellow
        // for other players.
        if (player == myPlayer) this.SetHighlightSelf();
        else if (this._squad.IsFriend(myPlayer)) this.SetHighlightFriend();
        else if (this._squad.IsAI || player.PvP) this.SetHighlightEnemyRed();
        else this.SetHighlightEnemyYellow();
    }

    /// <summary>
    /// Keeps animating a squad no longer shown until it has arrived and faded out: a moving squad
    /// keeps fading in and heads for the node center with no offset, a resting one shrinks in
    /// place. Once the fade is at or below FADE_MIN and the squad is still, Disable is called.
    /// </summary>
    public void RefreshAsNotVisible(bool snapToLocation) {
        if (this._isMoving || this._fadeProgress > DungeonSquadController.FADE_MIN) {
            if (this._isMoving) this.SetVisualState(GetScale(this.AiType), Vector3.zero, true, snapToLocation);
            else this.SetVisualState(GetScale(this.AiType), this._currentPositionOffset, false, snapToLocation);
        } else this.Disable();
    }

    /// <summary>
    /// Advances the fade by Time.deltaTime * FADE_SPEED per call, scales targetScale by it, then
    /// moves the model. Example: at 60 fps the factor climbs about 0.033 per frame from 0.1; once
    /// at or above 0.99 it snaps to 1 and full scale. Fading out shrinks the same way until at or
    /// below 0.1, then stores 0 so RefreshAsNotVisible disables it, holding the scale at one tenth.
    /// </summary>
    private void SetVisualState(Vector3 targetScale, Vector3 offset, bool fadeIn, bool snapToLocation) {
        this.Enable();
        this.LastActiveFrame = Time.frameCount;
        this._currentPositionOffset = offset;
        if (fadeIn) {
            // Restarts a fade in from FADE_MIN even after a full fade out left the factor at 0.
            if (this._fadeProgress < DungeonSquadController.FADE_MIN) this._fadeProgress = DungeonSquadController.FADE_MIN;
            if (this._fadeProgress < DungeonSquadController.FADE_MAX) {
                this.transform.localScale = targetScale * this._fadeProgress;
                this._fadeProgress += Time.deltaTime * DungeonSquadController.FADE_SPEED;
            } else {
                this._fadeProgress = 1f;
                this.transform.localScale = targetScale;
            }
        } else if (this._fadeProgress > DungeonSquadController.FADE_MIN) {
            this.transform.localScale = targetScale * this._fadeProgress;
            this._fadeProgress -= Time.deltaTime * DungeonSquadController.FADE_SPEED;
        } else {
            this._fadeProgress = 0f;
            this.transform.localScale = targetScale * DungeonSquadController.FADE_MIN;
        }
        this.DoMove(snapToLocation);
    }

    private void SetHighlightRingScale(Vector3 value) {
        if (this._ringRed != null) this._ringRed.transform.localScale = value;
        if (this._ringBlue != null) this._ringBlue.transform.localScale = value;
        if (this._ringGreen != null) this._ringGreen.transform.localScale = value;
        if (this._ringYellow != null) this._ringYellow.transform.localScale = value;
    }

    private void SetHighlightRingOffset(Vector3 value) {
        if (this._ringRed != null) this._ringRed.transform.localPosition = value;
        if (this._ringBlue != null) this._ringBlue.transform.localPosition = value;
        if (this._ringGreen != null) this._ringGreen.transform.localPosition = value;
        if (this._ringYellow != null) this._ringYellow.transform.localPosition = value;
    }


    /// <summary>
    /// Shows the vehicle for the stored travel type: boat for water, horse for road, none
    /// otherwise.
    /// </summary>
    private void SetVehicle() {
        this.SetVehicle(this._currentTravelType == MapTravelType.Water, this._currentTravelType == MapTravelType.Road);
    }

    /// <summary>
    /// Boat wins over horse. Each vehicle is instantiated once under the skinned mesh and later
    /// only toggled. Ring scale and offset come from the prefab manager for the active vehicle, and
    /// return to unit scale and zero offset without one.
    /// </summary>
    private void SetVehicle(bool boat, bool horse) {
        DireDungeonPrefabManager mgr = DireDungeonPrefabManager.Instance;
        if (boat) {
            horse = false;
            this.SetHighlightRingScale(mgr.SquadBoatHighlightRingScale);
            this.SetHighlightRingOffset(mgr.SquadBoatHighlightRingOffset);
            if (this._myBoat == null) {
                GameObject prefab = mgr.SquadBoatPrefab;
                this._myBoat = UnityEngine.Object.Instantiate(prefab);
                this._myBoat.transform.SetParent(this.SkinnedMesh.transform, false);
            }
            if (!this._myBoat.activeSelf) this._myBoat.SetActive(true);
        } else if (this._myBoat != null && this._myBoat.activeSelf) this._myBoat.SetActive(false);

        if (horse) {
            this.SetHighlightRingScale(mgr.SquadHorseHighlightRingScale);
            this.SetHighlightRingOffset(mgr.SquadHorseHighlightRingOffset);
            if (this._myHorse == null) {
                GameObject prefab = mgr.SquadHorsePrefab;
                this._myHorse = UnityEngine.Object.Instantiate(prefab);
                this._myHorse.transform.SetParent(this.SkinnedMesh.transform, false);
            }
            if (!this._myHorse.activeSelf) this._myHorse.SetActive(true);
        } else if (this._myHorse != null && this._myHorse.activeSelf) this._myHorse.SetActive(false);

        if (!boat && !horse) {
            this.SetHighlightRingScale(Vector3.one);
            this.SetHighlightRingOffset(Vector3.zero);
        }
    }

    /// <summary>
    /// Sets up a walk from lastNode to currentNode. A missing endpoint is rebuilt from
    /// LastMoveDirection, stepping back from the current node or forward from the last, and the
    /// direction is then consumed. When the nodes are grid neighbours the walk passes through their
    /// shared edge first. If either endpoint is still missing the model snaps to TargetPosition.
    /// </summary>
    private void StartMoving(DungeonNode lastNode, DungeonNode currentNode) {
        Direction lastMoveDirection = this._squad.Client.LastMoveDirection;

        if (lastNode == null && lastMoveDirection != Direction.NULL && currentNode != null) {
            lastNode = currentNode.GetGridNeighbor(lastMoveDirection.Inverse());
            this._squad.Client.LastMoveDirection = Direction.NULL;
        }

        if (lastNode != null) {
            if (currentNode == null && lastMoveDirection != Direction.NULL) {
                currentNode = lastNode.GetGridNeighbor(lastMoveDirection);
                this._squad.Client.LastMoveDirection = Direction.NULL;
            }

            // The halfway point is measured from the previous node's center; the center is
            // replaced by the current node's just below.
            this._currentNodeCenter = DungeonMath.GetNodePosition(lastNode, 0.08f);
            if (currentNode != null) {
                Direction neighborDirection = lastNode.GetNeighborDirection(currentNode);
                if (neighborDirection != Direction.NULL) {
                    this._useMoveHalfway = true;
                    this._moveHalfway = this._currentNodeCenter + DungeonMath.GetNodeEdge(neighborDirection);
                } else this._useMoveHalfway = false;
            } else this._useMoveHalfway = false;
        }

        if (currentNode != null) {
            this._currentNodeCenter = DungeonMath.GetNodePosition(currentNode, 0.08f);
            if (lastNode == null) this._useMoveHalfway = false;
        }

        if (lastNode != null && currentNode != null) this._isMoving = true;
        else this.StopMoving();
    }

    /// <summary>
    /// Also runs from OnDisable and OnDestroy; any exception from setting the position is ignored.
    /// </summary>
    private void StopMoving() {
        try {
            this._isMoving = false;
            this.transform.position = this.TargetPosition;
        } catch { }
    }

    /// <summary>
    /// Per-frame movement step. A node change starts a new walk and adopts the new node's travel
    /// type; a snap or a dungeon change jumps straight to the target. The model walks to the
    /// halfway edge, then to TargetPosition, at MoveSpeed units per second. Example: at 5.555 units
    /// per second and a 0.02 second frame it moves about 0.11 units.
    /// </summary>
    private void DoMove(bool snapToLocation) {
        if (this._lastNode != this.CurrentNode) {
            this.StartMoving(this._lastNode, this.CurrentNode);
            this._lastNode = this.CurrentNode;
            if (this._lastNode != null) this._currentTravelType = this._lastNode.TravelType;
        }
        if (snapToLocation || this._lastDungeon != this.CurrentDungeon) {
            this._lastDungeon = this.CurrentDungeon;
            this.StopMoving();
            this._useMoveHalfway = false;
        }
        if (this._useMoveHalfway) {
            float dist = Vector3.Distance(this.transform.position, this._moveHalfway);
            // Between 0.1 and 30 units the model walks; closer it snaps, farther it teleports.
            if (dist > DungeonSquadController.FADE_MIN && dist < 30f) {
                this._isMoving = true;
                this.transform.position = Vector3.MoveTowards(this.transform.position, this._moveHalfway, Time.deltaTime * this.MoveSpeed);
                this.transform.LookAt(this._moveHalfway);
                this.Animator.DoWalking();
                return;
            }
            this.transform.position = this._moveHalfway;
            this._useMoveHalfway = false;
            // The vehicle switches only on reaching the edge, so it changes at the border between
            // nodes.
            this.SetVehicle();
        }
        Vector3 target = this.TargetPosition;
        float distFinal = Vector3.Distance(this.transform.position, target);
        if (distFinal > DungeonSquadController.FADE_MIN && distFinal < 30f) {
            this._isMoving = true;
            this.transform.position = Vector3.MoveTowards(this.transform.position, target, Time.deltaTime * this.MoveSpeed);
            this.transform.LookAt(target);
            this.Animator.DoWalking();
            return;
        }
        // Arrived: settle, then face the next node if the squad is still moving, otherwise face
        // along +z and drop the stored direction.
        this.SetVehicle();
        this.transform.position = target;
        this._isMoving = false;
        SquadAction state = this._squad.State.Action;
        if (state.IsMoving()) {
            // With no neighbour in the move direction, the idle facing is used.
            DungeonNode dest = this._lastNode == null ? null : this._lastNode.GetGridNeighbor(state.GetDirection());
            if (dest == null) {
                this.transform.LookAt(this._currentNodeCenter + DungeonSquadController.IDLE_LOOK_AT_OFFSET);
            } else {
                this.transform.LookAt(DungeonMath.GetNodePosition(dest.X, dest.Y, 0.08f));
            }
        } else {
            this.transform.LookAt(this._currentNodeCenter + DungeonSquadController.IDLE_LOOK_AT_OFFSET);
            this._squad.Client.LastMoveDirection = Direction.NULL;
        }
        this.Animator.Set(state);
    }

    /// <summary>
    /// Each of the four highlight methods creates its ring once from the prefab manager as a child
    /// of this transform, disables the other three and enables its own.
    /// </summary>
    public void SetHighlightSelf() {
        if (this._ringGreen == null) {
            this._ringGreen = UnityEngine.Object.Instantiate(DireDungeonPrefabManager.Instance.SquadHighlightRingGreen);
            this._ringGreen.transform.SetParent(this.transform, false);
        }
        Disable(this._ringRed);
        Disable(this._ringBlue);
        Disable(this._ringYellow);
        Enable(this._ringGreen, false);
    }

    public void SetHighlightFriend() {
        if (this._ringBlue == null) {
            this._ringBlue = UnityEngine.Object.Instantiate(DireDungeonPrefabManager.Instance.SquadHighlightRingBlue);
            this._ringBlue.transform.SetParent(this.transform, false);
        }
        Disable(this._ringRed);
        Disable(this._ringGreen);
        Disable(this._ringYellow);
        Enable(this._ringBlue, false);
    }

    public void SetHighlightEnemyRed() {
        if (this._ringRed == null) {
            this._ringRed = UnityEngine.Object.Instantiate(DireDungeonPrefabManager.Instance.SquadHighlightRingRed);
            this._ringRed.transform.SetParent(this.transform, false);
        }
        Disable(this._ringBlue);
        Disable(this._ringGreen);
        Disable(this._ringYellow);
        Enable(this._ringRed, false);
    }

    public void SetHighlightEnemyYellow() {
        if (this._ringYellow == null) {
            this._ringYellow = UnityEngine.Object.Instantiate(DireDungeonPrefabManager.Instance.SquadHighlightRingYellow);
            this._ringYellow.transform.SetParent(this.transform, false);
        }
        Disable(this._ringBlue);
        Disable(this._ringGreen);
        Disable(this._ringRed);
        Enable(this._ringYellow, false);
    }

    /// <summary>
    /// Unlisted AI types use unit scale.
    /// </summary>
    private static Vector3 GetScale(FighterAiType ai) {
        switch (ai) {
            case FighterAiType.Minion: return DungeonSquadController.MINION_SCALE;
            case FighterAiType.Officer: return DungeonSquadController.OFFICER_SCALE;
            case FighterAiType.Leader: return DungeonSquadController.LEADER_SCALE;
            case FighterAiType.Deity: return DungeonSquadController.DEITY_SCALE;
            default: return Vector3.one;
        }
    }
}

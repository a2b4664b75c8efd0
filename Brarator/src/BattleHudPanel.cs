/*
 * Drives the in-battle HUD. Each panel update reads the client's current battle and player,
 * refreshes the name, mail and battle labels, rebuilds the turn order list and sets the
 * camera-mode button. It then either shows or hides the action controls for the active fighter.
 * Showing controls first clears the stored targets and every fighter controller's UI state, then
 * places pooled move tiles from the battle actions, fills both weapon panels through one shared
 * static routine, and sets the special-ability and target-focus buttons. Action buttons and
 * move-tile clicks go through DoAction. The four target fields are rewritten by each refresh and
 * read by the click handlers, so the focus buttons act on whatever targets the last refresh found.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using Brarator.Unity;

using ThePit.Logic;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Items;
using ThePit.Logic.Players;
using TMPro;

public class BattleHudPanel : DirePanelBase
{
    public TextMeshProUGUI MyPlayerName;
    public TextMeshProUGUI MyPlayerTitle;
    public TextMeshProUGUI NewMailCount;
    public TextMeshProUGUI BattleNameTitle;
    public GameObject MovementGrid;
    public GameObject Weapon1;
    public GameObject Weapon2;
    public GameObject RestButton;
    public TextMeshProUGUI Weapon1Name;
    public TextMeshProUGUI Weapon2Name;
    public TextMeshProUGUI Weapon1Speed;
    public TextMeshProUGUI Weapon2Speed;
    public TextMeshProUGUI Weapon1HitChance;
    public GameObject Weapon1HitChanceContainer;
    public TextMeshProUGUI Weapon2HitChance;
    public GameObject Weapon2HitChanceContainer;
    public TextMeshProUGUI Weapon1Damage;
    public TextMeshProUGUI Weapon2Damage;
    public GameObject Weapon1PointBlankWarning;
    public TextMeshProUGUI Weapon1PointBlankText;
    public GameObject Weapon2PointBlankWarning;
    public TextMeshProUGUI Weapon2PointBlankText;
    public UnityEngine.UI.Image Weapon1Icon;
    public UnityEngine.UI.Image Weapon2Icon;
    public GameObject RestDialog;
    public UnityEngine.UI.Image CameraButtonIcon;
    public TextMeshProUGUI CameraButtonText;

    /// <summary>
    /// Used for the SNAP camera mode; SpectateIconOffColor is used for FREE, and SPECTATE uses
    /// plain white instead of either field.
    /// </summary>
    public new Color SpectateIconOnColor = Color.green;
    public new Color SpectateIconOffColor = Color.white;

    public BattleMoveTile GridStepPrefab;
    public BattleMoveTile GridShadowStepPrefab;
    public BattleMoveTile GridBlinkPrefab;
    public BattleMoveTile GridDashPrefab;
    public BattleMoveTile GridTauntPrefab;

    public TextMeshProUGUI Wait1TitleText;

    public TextMeshProUGUI Rest5Text;
    public TextMeshProUGUI Rest10Text;
    public TextMeshProUGUI Guard5Text;
    public TextMeshProUGUI Guard10Text;

    public TextMeshProUGUI Weapon1TargetName;
    public GameObject Weapon1TargetButton;
    public UnityEngine.UI.Image Weapon1TargetButtonActive;
    public GameObject Weapon1TargetHeal;
    public GameObject Weapon1TargetHaste;
    public GameObject Weapon1TargetAttack;
    public GameObject Weapon1TargetCombatDash;
    public TextMeshProUGUI Weapon2TargetName;
    public GameObject Weapon2TargetButton;
    public UnityEngine.UI.Image Weapon2TargetButtonActive;
    public GameObject Weapon2TargetHeal;
    public GameObject Weapon2TargetHaste;
    public GameObject Weapon2TargetAttack;
    public GameObject Weapon2TargetCombatDash;

    public GameObject SpecialAbilityButton;
    public UnityEngine.UI.Image SpecialAbilityButtonActive;
    public GameObject SpecialAbilityShadowstep;
    public GameObject SpecialAbilityTaunt;

    public BattleHudTurnListItem TurnListItemPrefab;
    public GameObject TurnListContainer;
    public GameObject[] HideOnWorldMap;
    public GameObject WorldMapOnGraphic;

    /// <summary>
    /// Pool of move tiles indexed by (int)FighterAction, so each action owns at most one tile. The
    /// extra slot past FighterActions.Length keeps the highest action value in range. Slots stay
    /// null until GetBattleActionTarget first needs that action.
    /// </summary>
    private readonly BattleMoveTile[] _battleActionTiles = new BattleMoveTile[PitConstants.FighterActions.Length + 1];
    /// <summary>
    /// Pool of turn list rows, reused by position from frame to frame. Rows are only added and
    /// disabled, never destroyed.
    /// </summary>
    private readonly System.Collections.Generic.List<BattleHudTurnListItem> _turnListItems = new System.Collections.Generic.List<BattleHudTurnListItem>();
    /// <summary>
    /// Scratch list of the rows filled during one UpdateTurnListItems call. It is emptied in that
    /// method's finally block, so it is always empty between calls.
    /// </summary>
    private readonly System.Collections.Generic.List<BattleHudTurnListItem> _activeTurnListItems = new System.Collections.Generic.List<BattleHudTurnListItem>();
    /// <summary>
    /// Set while ShowFighterControls scans the battle actions, and cleared by
    /// ClearFighterControllerUiState at the start of every show or hide. The special-ability button
    /// uses it to find which fighter to focus.
    /// </summary>
    private FighterInstance _shadowstepTarget;
    private FighterInstance _tauntTarget;
    /// <summary>
    /// Current target for each weapon, either the direct attack target or the combat dash fallback.
    /// The target buttons match these against the fighter controllers when choosing a camera focus.
    /// </summary>
    private FighterInstance _wpn1Target;
    private FighterInstance _wpn2Target;
    /// <summary>
    /// True after a target or special-ability button has set a camera override.
    /// DisableActionTargets uses it so that it resets the override only when this panel set one.
    /// </summary>
    private bool _isCameraFocusOverride;

    /// <summary>
    /// Escape first closes the world map if it is open. Only when the map is already hidden does it
    /// fall through to the base settings handler.
    /// </summary>
    internal override void OnEscapePressed()
    {
        if (WorldMapManager.WorldMapIsVisible)
            WorldMapManager.HideWorldMap();
        else
            this.DirePanelBase_Settings(false);
    }

    internal override void OnEnterPressed()
    {
        UiManager.ShowChat(true);
    }

    /// <summary>
    /// Blanks every label the per-frame update overwrites, so nothing left over from the prefab
    /// shows before the first battle update. It also hides all fighter controls until an update
    /// finds a fighter the local player may act with.
    /// </summary>
    protected override void OnPanelAwake()
    {
        MyPlayerName.text = string.Empty;
        MyPlayerTitle.text = string.Empty;
        NewMailCount.text = string.Empty;

        BattleNameTitle.text = string.Empty;
        Weapon1Name.text = string.Empty;
        Weapon2Name.text = string.Empty;
        Weapon1Speed.text = string.Empty;
        Weapon2Speed.text = string.Empty;
        Weapon1HitChance.text = string.Empty;
        Weapon2HitChance.text = string.Empty;
        Weapon1Damage.text = string.Empty;
        Weapon2Damage.text = string.Empty;

        // Written once here, because the per-frame refresh never touches the guard labels, unlike
        // the rest labels.
        Guard5Text.text = "+" + 10 + " Shield";
        Guard10Text.text = "+" + 10 + " Shield";

        this.HideFighterControls();
    }

    protected override void OnPanelStart()
    {
    }

    protected override void OnPanelDestroy()
    {
    }

    /// <summary>
    /// Each show starts with the controls hidden. The next update with a valid fighter turns them
    /// back on.
    /// </summary>
    protected override void OnPanelShow()
    {
        this.HideFighterControls();
    }

    protected override void OnPanelHide()
    {
    }

    /// <summary>
    /// Runs every frame. The action controls are rebuilt from scratch on each frame in which the
    /// local player may act, and hidden on every other frame.
    /// </summary>
    protected override void OnPanelUpdate()
    {
        var client = ClientManager.Client;
        var battle = client?.MyBattle;

        // Returns before touching any widget while the mode is changing or loading. Leftover
        // frames after a battle ends would otherwise read a battle that is gone.
        if (battle is null || UiManager.Mode != ClientGameMode.Battle || UiManager.IsLoadPending || UiManager.IsModeChangePending) // When ending a combat, panel update can still happen for a few frames, so check for null battle as well
            return;

        // Two toggles driven by one flag: the HideOnWorldMap group is on exactly when the world
        // map graphic is off.
        SbBehaviour.SetEnabled(this.HideOnWorldMap, !WorldMapManager.WorldMapIsVisible);
        SbBehaviour.SetEnabled(this.WorldMapOnGraphic, WorldMapManager.WorldMapIsVisible);

        var myPlayer = client.MyPlayer;

        this.MyPlayerName.text = myPlayer.Name;
        this.MyPlayerTitle.text = myPlayer.MyTitle;

        int newMailCount = myPlayer.ClientMailbox.NewMailCount;
        // A count of zero or less shows no text at all, rather than "0".
        this.NewMailCount.text = newMailCount <= 0 ? string.Empty : newMailCount.ToString();

        this.BattleNameTitle.text = battle.Name;

        this.UpdateTurnListItems();

        // Any other BattleModeBehavior value leaves the camera button's text and colors as the
        // last frame set them.
        switch (DireCameraManager.BattleModeBehavior)
        {
            case BattleModeCameraBehavior.Snap:
                this.CameraButtonText.text = "SNAP";
                this.CameraButtonText.color = this.SpectateIconOnColor;
                this.CameraButtonIcon.color = this.SpectateIconOnColor;
                break;
            case BattleModeCameraBehavior.Free:
                this.CameraButtonText.text = "FREE";
                this.CameraButtonText.color = this.SpectateIconOffColor;
                this.CameraButtonIcon.color = this.SpectateIconOffColor;
                break;
            case BattleModeCameraBehavior.Spectate:
                this.CameraButtonText.text = "SPECTATE";
                this.CameraButtonText.color = Color.white;
                this.CameraButtonIcon.color = Color.white;
                break;
        }

        var activeFighter = battle.ActiveFighter;
        // Controls are shown only when the active fighter is not AI-controlled, is controlled or
        // owned by the local player, can take an action, and has a shot clock of at least 1. A
        // shot clock of 0 hides them even on the player's own turn.
        if (activeFighter is not null && !activeFighter.IsAiControlled && (activeFighter.Controller == myPlayer || activeFighter.MyOwner == myPlayer) && activeFighter.CanTakeAction && activeFighter.ShotClock >= 1)
            this.ShowFighterControls(activeFighter, battle.MyTeamId);
        else
            this.HideFighterControls();
    }

    /// <summary>
    /// Fills pooled rows in fighter-controller order, skipping controllers with ShowTurnList off or
    /// no instance. It then lays the filled rows out top-down in ActionTime order, each placed
    /// below the summed heights of the rows before it. Example: heights 40, 40, 60 sorted by
    /// ActionTime give target Y values 0, -40 and -80.
    /// </summary>
    private void UpdateTurnListItems()
    {
        try
        {
            int itemIndex = 0;
            foreach (var focusFighter in DireBattleManager.GetAllFighterControllers())
            {
                if (!focusFighter.ShowTurnList)
                    continue;

                var fi = focusFighter.MyInstance;
                if (fi is null)
                    continue;

                // Grows the pool one row at a time until the current index exists. Because the
                // index rises by one per fighter shown, at most one row is created per fighter.
                while (_turnListItems.Count <= itemIndex)
                {
                    // The false argument to SetParent keeps the prefab's local layout instead of
                    // keeping its world position under the container.
                    var newItem = GameObject.Instantiate(this.TurnListItemPrefab);
                    newItem.transform.SetParent(this.TurnListContainer.transform, false);
                    _turnListItems.Add(newItem);
                }

                var item = _turnListItems[itemIndex++];
                item.Set(fi);

                _activeTurnListItems.Add(item);
            }

            // Rows beyond this frame's fighter count are disabled, not removed, so a later frame
            // with more fighters reuses them.
            for (; itemIndex < _turnListItems.Count; itemIndex++)
                _turnListItems[itemIndex].Disable();

            if (_activeTurnListItems.Count > 0)
            {
                float h = 0.0f;
                foreach (var li in _activeTurnListItems.OrderBy(o => o.ActionTime))
                {
                    // The camera override row is not moved toward its slot, but its height is
                    // still added to h. The rows after it therefore stay where they would be
                    // without the override.
                    if (li.IsCameraOverrideTarget)
                    {
                        var itemTransform = li.gameObject.transform;
                        // Moving the camera override item last in the turn list container draws it
                        // on top of the other items.
                        if (itemTransform.GetSiblingIndex() < this.TurnListContainer.transform.childCount - 1)
                            itemTransform.SetAsLastSibling();
                    }
                    else
                        li.LerpToY(-h);

                    h += li.Height;
                }
            }
        }
        finally
        {
            // Clearing in finally keeps the scratch list empty even if a row's Set or layout
            // throws. Otherwise stale rows would be laid out again on the next frame.
            _activeTurnListItems.Clear();
        }
    }

    /// <summary>
    /// Turns off every action widget and the rest dialog, resets any camera override this panel
    /// set, and clears the stored targets and fighter UI marks. DoAction calls it after a
    /// successful action, and OnPanelUpdate calls it whenever no player-controlled fighter can act.
    /// </summary>
    private void HideFighterControls()
    {
        this.MovementGrid.Disable();
        this.Weapon1.Disable();
        this.Weapon2.Disable();
        this.RestButton.Disable();
        this.SpecialAbilityButton.Disable();

        this.HideRestDialog();

        this.DisableActionTargets();

        this.ClearFighterControllerUiState();
    }

    /// <summary>
    /// Rebuilds the whole action UI for the attacker. The order matters: targets are cleared first,
    /// move tiles and the special targets come next, then the weapon panels (which fill per-fighter
    /// glow and weapon marks), then the focus buttons, which compare against the targets just
    /// found.
    /// </summary>
    private void ShowFighterControls(FighterInstance attacker, int myTeamId)
    {
        this.ClearFighterControllerUiState();

        // The rest labels are refreshed only while the rest dialog is open, so a closed dialog
        // keeps its old text until it is opened again.
        if (this.RestDialog.activeSelf)
        {
            this.Rest5Text.text = attacker.GetRestHealingPercent(FighterAction.Rest5) + "% Heal";
            this.Rest10Text.text = attacker.GetRestHealingPercent(FighterAction.Rest10) + "% Heal";

            this.Wait1TitleText.text = attacker.FreeTurnMoveAction ? "Wait 1 Turn" : "Wait 2 Turns";
        }

        var myLoc = attacker.MyLoc;
        if (myLoc is not null)
        {
            // Each battle action gets its pooled tile enabled and positioned. Two actions with the
            // same FighterAction share one tile, so the last one placed wins.
            var battleActions = BattleHelper.GetBattleActions(attacker).ToArray();
            var enabledTiles = new System.Collections.Generic.HashSet<BattleMoveTile>();
            foreach (var battleAction in battleActions)
            {
                enabledTiles.Add(this.EnableActionTarget(battleAction));
                if (battleAction.Action.IsShadowStep())
                    this._shadowstepTarget = battleAction.TargetFighter;
                else if (battleAction.Action.IsTaunt())
                    this._tauntTarget = battleAction.TargetFighter;
            }

            // Tiles still active from an earlier frame whose action is not offered now are turned
            // off. Tiles reused this frame stay on without being toggled.
            foreach (var tile in this._battleActionTiles)
            {
                if (tile != null && tile.gameObject.activeSelf && !enabledTiles.Contains(tile))
                    tile.Disable();
            }
        }
        else
            this.DisableActionTargets();

        this.MovementGrid.Enable();
        this.RestButton.Enable();

        var wpn1 = attacker.MainHand;
        var wpn2 = attacker.Offhand;

        bool isWpn1Volley;
        bool isWpn1PointBlank;
        // A null weapon goes straight to GetAttackTarget. SetAttackUiState later hides that
        // weapon's panel when the weapon is null.
        _wpn1Target = BattleHelper.GetAttackTarget(attacker, wpn1, attacker.Facing, out isWpn1Volley, out isWpn1PointBlank);

        bool isWpn2Volley;
        bool isWpn2PointBlank = false;
        _wpn2Target = BattleHelper.GetAttackTarget(attacker, wpn2, attacker.Facing, out isWpn2Volley, out isWpn2PointBlank);

        bool isWpn1NearbyTarget = false;
        bool isWpn2NearbyTarget = false;
        // With no direct target, the combat dash lookup supplies one. The nearby flag is set even
        // when that lookup also returns null, but SetAttackUiState shows the dash marker only when
        // the target is non-null as well.
        if (_wpn1Target is null)
        {
            _wpn1Target = GetCombatDashTarget(attacker, wpn1);
            isWpn1NearbyTarget = true;
        }

        if (_wpn2Target is null)
        {
            _wpn2Target = GetCombatDashTarget(attacker, wpn2);
            isWpn2NearbyTarget = true;
        }

        // The main hand is filled before the offhand. When both pick the same fighter, the
        // main-hand call takes that controller's first weapon mark slot and the offhand call takes
        // the second.
        SetAttackUiState(myTeamId,
            attacker,
            this._wpn1Target,
            isWpn1NearbyTarget,
            isWpn1Volley,
            isWpn1PointBlank,
            wpn1,
            this.Weapon1,
            Weapon1Name,
            Weapon1Speed,
            this.Weapon1Damage,
            Weapon1HitChance,
            Weapon1HitChanceContainer,
            Weapon1Icon,
            this.Weapon1PointBlankWarning,
            this.Weapon1PointBlankText,
            this.Weapon1TargetButton,
            this.Weapon1TargetName,
            this.Weapon1TargetHeal,
            this.Weapon1TargetHaste,
            this.Weapon1TargetAttack,
            this.Weapon1TargetCombatDash);

        SetAttackUiState(myTeamId,
            attacker,
            this._wpn2Target,
            isWpn2NearbyTarget,
            isWpn2Volley,
            isWpn2PointBlank,
            wpn2,
            this.Weapon2,
            Weapon2Name,
            Weapon2Speed,
            Weapon2Damage,
            this.Weapon2HitChance,
            Weapon2HitChanceContainer,
            this.Weapon2Icon,
            this.Weapon2PointBlankWarning,
            this.Weapon2PointBlankText,
            this.Weapon2TargetButton,
            this.Weapon2TargetName,
            this.Weapon2TargetHeal,
            this.Weapon2TargetHaste,
            this.Weapon2TargetAttack,
            this.Weapon2TargetCombatDash);

        var focusedController = DireBattleManager.FocusedFighter;
        var focusedInstance = focusedController == null ? null : focusedController.MyInstance;

        // One color, taken from the focused fighter, tints all three focus-highlight images.
        var focusColor = UiManager.GetBattleColor(focusedInstance);
        this.SpecialAbilityButtonActive.color = focusColor;
        this.Weapon1TargetButtonActive.color = focusColor;
        this.Weapon2TargetButtonActive.color = focusColor;

        // The special button is hidden while the rest dialog is open or nothing is focused.
        // Otherwise, each icon shows only when the other ability has no target, so if both
        // abilities have targets, neither icon is shown.
        if (!this.RestDialog.activeSelf && focusedInstance is not null && (this._shadowstepTarget is not null || this._tauntTarget is not null))
        {
            this.SpecialAbilityButton.Enable();
            this.SpecialAbilityShadowstep.SetEnabled(this._tauntTarget is null);
            this.SpecialAbilityTaunt.SetEnabled(this._shadowstepTarget is null);
            this.SpecialAbilityButtonActive.gameObject.SetEnabled(this._shadowstepTarget == focusedInstance || this._tauntTarget == focusedInstance);
        }
        else
            this.SpecialAbilityButton.Disable();

        // The highlight marks the weapon whose target is the fighter the camera is focused on. It
        // is off when there is no focused instance.
        this.Weapon1TargetButtonActive.gameObject.SetEnabled(focusedInstance is not null && this._wpn1Target == focusedInstance);

        this.Weapon2TargetButtonActive.gameObject.SetEnabled(focusedInstance is not null && this._wpn2Target == focusedInstance);
    }

    /// <summary>
    /// Tile clicks map back to the action stored on the tile. Objects without a BattleMoveTile give
    /// NULL and do nothing.
    /// </summary>
    public void OnBattleGridSelected(GameObject obj)
    {
        var action = GetMoveAction(obj);
        if (action != FighterAction.NULL)
            this.DoAction(action);
    }

    /// <summary>
    /// Grid nodes sit three world units apart. Example: node (2, 5) goes to X = 6 + MapXOffset and
    /// Z = 15 + MapZOffset, at the fixed DashGridY height. The cost label is set on every call,
    /// because a reused tile may show a different cost.
    /// </summary>
    private BattleMoveTile EnableActionTarget(BattleAction value)
    {
        var node = value.Node;
        var result = this.GetBattleActionTarget(value.Action);
        result.Enable();
        result.SetCost(value.Cost);
        result.transform.position = new Vector3(node.X * 3 + DireBattleManager.MapXOffset, DireBattleManager.DashGridY, node.Y * 3 + DireBattleManager.MapZOffset);
        return result;
    }

    /// <summary>
    /// Lazily creates the tile for an action the first time it is needed, puts it and its children
    /// on the battle-grid layer, and caches it. Later calls return the same instance.
    /// </summary>
    private BattleMoveTile GetBattleActionTarget(FighterAction action)
    {
        var result = this._battleActionTiles[(int)action];
        if (result != null)
            return result;

        var prefab = GetBattleActionGridPrefab(action);
        result = GameObject.Instantiate(prefab);
        result.gameObject.SetLayerAndChildLayers(UiManager.LAYER_ID_BattleGrid);
        result.Action = action;
        this._battleActionTiles[(int)action] = result;
        return result;
    }

    /// <summary>
    /// Checks run in this order, so an action for which more than one test is true gets the first
    /// matching prefab. Anything that is not a dash, evade, blink, shadow step or taunt uses the
    /// plain step prefab.
    /// </summary>
    private BattleMoveTile GetBattleActionGridPrefab(FighterAction action)
    {
        if (action.IsDash() || action.IsEvade())
            return this.GridDashPrefab;

        if (action.IsBlink())
            return this.GridBlinkPrefab;

        if (action.IsShadowStep())
            return this.GridShadowStepPrefab;

        if (action.IsTaunt())
            return this.GridTauntPrefab;

        return this.GridStepPrefab;
    }

    private void DisableActionTargets()
    {
        // The override is reset only if this panel set it, so a focus set elsewhere survives
        // hiding the controls.
        if (this._isCameraFocusOverride)
        {
            this._isCameraFocusOverride = false;
            DireBattleManager.OverrideCameraFocus(null);
        }

        foreach (var tile in this._battleActionTiles)
        {
            if (tile != null)
                tile.Disable();
        }
    }

    /// <summary>
    /// Cycles Spectate to Snap to Free and back to Spectate. The label and colors change on the
    /// next panel update, not here.
    /// </summary>
    public void OnClick_CameraMode()
    {
        DireAudioManager.OnButtonClick();

        switch (DireCameraManager.BattleModeBehavior)
        {
            case BattleModeCameraBehavior.Spectate:
                DireCameraManager.BattleModeBehavior = BattleModeCameraBehavior.Snap;
                break;
            case BattleModeCameraBehavior.Snap:
                DireCameraManager.BattleModeBehavior = BattleModeCameraBehavior.Free;
                break;
            case BattleModeCameraBehavior.Free:
                DireCameraManager.BattleModeBehavior = BattleModeCameraBehavior.Spectate;
                break;
        }
    }

    /// <summary>
    /// The null check covers only the toggle path. HideRestDialog and OnClick_Rest read RestDialog
    /// directly.
    /// </summary>
    public void ToggleRestDialog()
    {
        if (this.RestDialog != null && this.RestDialog.activeSelf)
            this.HideRestDialog();
        else
            this.OnClick_Rest();
    }

    /// <summary>
    /// Returning early when the dialog is already closed keeps the hide sound from playing on every
    /// HideFighterControls call.
    /// </summary>
    public void HideRestDialog()
    {
        if (!this.RestDialog.activeSelf)
            return;

        DireAudioManager.OnPanelHide();

        this.RestDialog.Disable();
    }

    public void OnClick_Rest()
    {
        DireAudioManager.OnPanelShow();
        DireAudioManager.OnButtonClick();

        this.RestDialog.Enable();
    }

    public void OnClick_Rest5()
    {
        this.DoAction(FighterAction.Rest5);
    }

    public void OnClick_Rest10()
    {
        this.DoAction(FighterAction.Rest10);
    }

    public void OnClick_Wait1()
    {
        this.DoAction(FighterAction.Wait1);
    }

    public void OnClick_Wait3()
    {
        this.DoAction(FighterAction.Wait3);
    }

    public void OnClick_Guard5()
    {
        this.DoAction(FighterAction.Guard5);
    }

    public void OnClick_Guard10()
    {
        this.DoAction(FighterAction.Guard10);
    }

    /// <summary>
    /// The move action is derived from the active fighter's facing turned by QuadLeft. It does
    /// nothing without a battle, without an active fighter, or when the facing is NULL. Right,
    /// forward and backward below work the same way with QuadRight, the facing itself and Inverse.
    /// </summary>
    public void OnClick_Left()
    {
        var battle = ClientManager.Battle;
        if (battle is null)
            return;

        var activeFighter = battle.ActiveFighter;
        if (activeFighter is null || activeFighter.Facing == Direction.NULL)
            return;

        var dir = activeFighter.Facing.QuadLeft();
        var action = dir.GetMoveAction();

        this.DoAction(action);
    }

    public void OnClick_Right()
    {
        var battle = ClientManager.Battle;
        if (battle is null)
            return;

        var activeFighter = battle.ActiveFighter;
        if (activeFighter is null || activeFighter.Facing == Direction.NULL)
            return;

        var dir = activeFighter.Facing.QuadRight();
        var action = dir.GetMoveAction();

        this.DoAction(action);
    }

    public void OnClick_Forward()
    {
        var battle = ClientManager.Battle;
        if (battle is null)
            return;

        var activeFighter = battle.ActiveFighter;
        if (activeFighter is null || activeFighter.Facing == Direction.NULL)
            return;

        var dir = activeFighter.Facing;
        var action = dir.GetMoveAction();
        this.DoAction(action);
    }

    public void OnClick_Backward()
    {
        var battle = ClientManager.Battle;
        if (battle is null)
            return;

        var activeFighter = battle.ActiveFighter;
        if (activeFighter is null || activeFighter.Facing == Direction.NULL)
            return;

        var dir = activeFighter.Facing.Inverse();
        var action = dir.GetMoveAction();
        this.DoAction(action);
    }

    public void OnClick_TurnLeft()
    {
        this.DoAction(FighterAction.TurnLeft);
    }

    public void OnClick_TurnRight()
    {
        this.DoAction(FighterAction.TurnRight);
    }

    public void OnClick_Weapon1()
    {
        this.DoAction(FighterAction.UseMainHand);
    }

    public void OnClick_Weapon2()
    {
        this.DoAction(FighterAction.UseOffhand);
    }

    public void OnClick_Dash2()
    {
        this.DoAction(FighterAction.Dash2);
    }

    public void OnClick_Dash3()
    {
        this.DoAction(FighterAction.Dash3);
    }

    public void OnClick_Dash4()
    {
        this.DoAction(FighterAction.Dash4);
    }

    public void OnClick_Dash5()
    {
        this.DoAction(FighterAction.Dash5);
    }

    /// <summary>
    /// Sends the action for the battle's active fighter. The controls are hidden only when
    /// DoBattleAction reports success; otherwise they stay up and the next frame rebuilds them.
    /// </summary>
    public void DoAction(FighterAction action)
    {
        var client = ClientManager.Client;
        var battle = client.MyBattle;
        if (battle is null)
            return;

        var doAction = client.DoBattleAction(battle.ActiveFighter, action);
        if (doAction)
            this.HideFighterControls();
    }

    internal override void OnSbButtonClick(PointerEventData e, GameObject buttonObj)
    {
        var allFighterControllers = DireBattleManager.GetAllFighterControllers();
        // A right-button click on a weapon picks the alternate use. OnSbButtonLongPress gives the
        // same result for a long press.
        bool isPowerAttack = e.button == PointerEventData.InputButton.Right;
        
        if (buttonObj == this.Weapon1)
            this.DoAction(isPowerAttack ? FighterAction.UseMainHand_Alt : FighterAction.UseMainHand);
        else if (buttonObj == this.Weapon2)
            this.DoAction(isPowerAttack ? FighterAction.UseOffhand_Alt : FighterAction.UseOffhand);
        else if (buttonObj == this.Weapon1TargetButton)
        {
            DireAudioManager.OnButtonClick();

            // Looks up the controller whose instance is the weapon-1 target. A second click while
            // that controller is already the override clears the override. A null target matches
            // no controller, which also clears it.
            var focusFighter = allFighterControllers.FirstOrDefault(o => o != null && o.MyInstance == this._wpn1Target);
            if (focusFighter != null && DireBattleManager.FocusOverrideFighter != focusFighter)
            {
                this._isCameraFocusOverride = true;
                DireBattleManager.OverrideCameraFocus(focusFighter);
            }
            else
            {
                DireBattleManager.OverrideCameraFocus(null);
            }
        }
        else if (buttonObj == this.Weapon2TargetButton)
        {
            DireAudioManager.OnButtonClick();

            var focusFighter = allFighterControllers.FirstOrDefault(o => o != null && o.MyInstance == this._wpn2Target);
            if (focusFighter != null && DireBattleManager.FocusOverrideFighter != focusFighter)
            {
                this._isCameraFocusOverride = true;
                DireBattleManager.OverrideCameraFocus(focusFighter);
            }
            else
            {
                DireBattleManager.OverrideCameraFocus(null);
            }
        }
        else if (buttonObj == this.SpecialAbilityButton)
        {
            DireAudioManager.OnButtonClick();

            // Matches either special target. FirstOrDefault takes whichever matching controller
            // comes first in the controller list.
            var focusFighter = allFighterControllers.FirstOrDefault(o => o != null && (o.MyInstance == this._shadowstepTarget || o.MyInstance == this._tauntTarget));
            if (focusFighter != null && DireBattleManager.FocusOverrideFighter != focusFighter)
            {
                this._isCameraFocusOverride = true;
                DireBattleManager.OverrideCameraFocus(focusFighter);
            }
            else
            {
                DireBattleManager.OverrideCameraFocus(null);
            }
        }
    }

    internal override void OnSbButtonLongPress(PointerEventData e, GameObject buttonObj)
    {
        if (buttonObj == this.Weapon1)
            this.DoAction(FighterAction.UseMainHand_Alt);
        else if (buttonObj == this.Weapon2)
            this.DoAction(FighterAction.UseOffhand_Alt);
    }

    /// <summary>
    /// Resets the four stored targets and asks every fighter controller to clear its UI state
    /// before the weapon panels and ability buttons mark new targets.
    /// </summary>
    private void ClearFighterControllerUiState()
    {
        this._shadowstepTarget = null;
        this._tauntTarget = null;
        this._wpn1Target = null;
        this._wpn2Target = null;

        foreach(var fc in DireBattleManager.GetAllFighterControllers())
        {
            if (fc != null)
                fc.ClearUiStates();
        }
    }
    /// <summary>
    /// A null object, or one without a BattleMoveTile component, gives FighterAction.NULL, which
    /// OnBattleGridSelected ignores.
    /// </summary>
    private static FighterAction GetMoveAction(GameObject obj)
    {
        if (obj == null)
            return FighterAction.NULL;

        var tile = obj.GetComponent<BattleMoveTile>();
        return tile == null ? FighterAction.NULL : tile.Action;
    }

    /// <summary>
    /// Fills one weapon panel and, as a side effect, marks the target's fighter controller with a
    /// red or green glow and with the weapon's sprite and color. A null weapon hides both the
    /// weapon button and the target box and changes no fighter controller.
    /// </summary>
    private static void SetAttackUiState(
        int myTeamId,
        FighterInstance attacker,
        FighterInstance target,
        bool atkIsCombatDash, bool atkIsVolley, bool atkIsPointBlank,
        WeaponItem weapon,
        GameObject weaponButtonContainer,
        TextMeshProUGUI titleLabel, TextMeshProUGUI speedLabel, TextMeshProUGUI damageLabel, TextMeshProUGUI hitChanceLabel, GameObject hitChanceContainer,
        UnityEngine.UI.Image iconImage,
        GameObject pointBlankWarning, TextMeshProUGUI pointBlankWarningText,
        GameObject weaponTargetContainer, TextMeshProUGUI weaponTargetName,
        GameObject weaponTargetHeal, GameObject weaponTargetHaste,
        GameObject weaponTargetAttack, GameObject weaponTargetCombatDash
        )
    {
        if (weapon is null)
        {
            weaponButtonContainer.Disable();
            weaponTargetContainer.Disable();
            return;
        }

        weaponButtonContainer.Enable();

        titleLabel.text = weapon.Name;
        var sprite = DireSpriteManager.Get(weapon);
        // The sprite is assigned only when it differs, since this routine runs every frame for
        // each weapon.
        if (iconImage.sprite != sprite)
            iconImage.sprite = sprite;
        speedLabel.text = weapon.AttackSpeed.ToString();
        // Healing weapons show their maximum healing, and all others show their maximum damage.
        damageLabel.text = weapon.CanHeal ? weapon.MaxHealing + " heal" : weapon.MaxDamage + " dmg";

        // Volley takes priority: when both flags are set, only the volley text is shown.
        if (atkIsVolley)
        {
            pointBlankWarning.Enable();
            pointBlankWarningText.text = "Volley Penalty";
        }
        else if (atkIsPointBlank)
        {
            pointBlankWarning.Enable();
            pointBlankWarningText.text = "Point Blank Penalty";
        }
        else
            pointBlankWarning.Disable();

        weaponTargetCombatDash.SetEnabled(target is not null && atkIsCombatDash);

        // Hit chance is shown for enemies, and for allies only if the weapon heals. A non-healing
        // weapon aimed at an ally shows no chance.
        if (target is not null && (target.TeamId != myTeamId || weapon.CanHeal))
        {
            hitChanceContainer.Enable();

            BattleHelper.GetAttackMods(attacker, target, weapon, false, atkIsVolley, atkIsPointBlank, 0,
                out float _, out float _, out float _, out float _, out float _, out float _, out float totalAccuracyBonus);

            if (target.TeamId != myTeamId || !weapon.CanHeal)
            {
                // Linear map of the accuracy total to a percentage. Example: a bonus of 0 gives
                // 109 * 5 / 6 = 90.833, shown as "90.8% to hit", and a bonus of 11 gives 120 * 5 /
                // 6 = 100.0.
                var chance = (totalAccuracyBonus + 109) * 5 / 6.0f;
                hitChanceLabel.text = chance.ToString("0.0") + "% to hit";
            }
            else
                hitChanceLabel.text = "100% to heal";
        }
        else
            hitChanceContainer.Disable();

        // The controller lookup runs even when the target is null. The check below hides the
        // target box when the target or its controller is missing.
        var targetFc = DireBattleManager.Get(target);

        if (target is null || targetFc == null)
            weaponTargetContainer.Disable();
        else
        {
            weaponTargetContainer.Enable();

            var isHarmful = target.TeamId != myTeamId;

            targetFc.GlowGreen = !isHarmful;
            targetFc.GlowRed = isHarmful;

            var mgr = SbManager<UiManager>.Instance;
            var weaponDie = DireSpriteManager.Get(weapon);

            Color32 targetFcIconColor;
            Color32 targetFcActionColor;
            // Enemies get the attack colors and icon. Friendly targets get heal or haste,
            // according to the weapon. A friendly target for a weapon that does neither falls to
            // the last branch: attack color on the fighter, heal color on the name label, and the
            // attack icon.
            if (isHarmful)
            {
                targetFcIconColor = targetFcActionColor = mgr.TargetFighterIconAttack;

                weaponTargetHeal.Disable();
                weaponTargetHaste.Disable();
                weaponTargetAttack.Enable();
            }
            else if (weapon.CanHeal)
            {
                targetFcIconColor = targetFcActionColor = mgr.TargetFighterIconHeal;

                weaponTargetHeal.Enable();
                weaponTargetHaste.Disable();
                weaponTargetAttack.Disable();
            }
            else if (weapon.CanHaste)
            {
                targetFcIconColor = targetFcActionColor = mgr.TargetFighterIconBuff;

                weaponTargetHeal.Disable();
                weaponTargetHaste.Enable();
                weaponTargetAttack.Disable();
            }
            else
            {
                targetFcIconColor = mgr.TargetFighterIconAttack;
                targetFcActionColor = mgr.TargetFighterIconHeal;

                weaponTargetHeal.Disable();
                weaponTargetHaste.Disable();
                weaponTargetAttack.Enable();
            }

            weaponTargetName.text = attacker == target ? ">>> TARGETING SELF <<<" : target.Name;
            weaponTargetName.color = targetFcActionColor;

            // Fills the fighter's first weapon mark slot if it is empty, otherwise the second. Two
            // weapons aimed at one fighter in the same refresh therefore land in separate slots.
            if (targetFc.TargetWithWeapon1Sprite == null)
            {
                targetFc.TargetWithWeapon1Sprite = weaponDie;
                targetFc.TargetWithWeapon1Color = targetFcIconColor;
            }
            else
            {
                targetFc.TargetWithWeapon2Sprite = weaponDie;
                targetFc.TargetWithWeapon2Color = targetFcIconColor;
            }
        }
    }

    /// <summary>
    /// Looks straight ahead from the attacker for the first node a dash would hit and returns its
    /// fighter if the distance is within MaxDashSteps + 1. Example: with MaxDashSteps 3, a fighter
    /// at distance 4 is returned and one at distance 5 is not.
    /// </summary>
    private static FighterInstance GetCombatDashTarget(FighterInstance attacker, WeaponItem weapon)
    {
        if (weapon is null)
            return null;

        // The weapon is compared by reference against each hand, so each hand's combat dash
        // permission is checked separately.
        if (weapon == attacker.MainHand && !attacker.CanCombatDashMain)
            return null;

        if (weapon == attacker.Offhand && !attacker.CanCombatDashOffhand)
            return null;

        if (!attacker.IsCombatActive || attacker.MyLoc is null || attacker.Facing is Direction.NULL)
            return null;

        var distance = BattleHelper.GetDistanceToImpact(attacker.MyLoc, attacker.Facing, out var impactNode);

        return impactNode is not null && impactNode.Fighter is not null && distance <= attacker.MaxDashSteps + 1
            ? impactNode.Fighter
            : null;
    }
}

/*
 * Drives the screen for editing how one fighter looks. Set binds a fighter and copies its saved
 * visuals into local editable properties, which the arrow buttons change without touching the
 * fighter. Each panel update loads the pedestal scene, spawns or replaces a preview character, and
 * refreshes the labels, toggles, background and frame. The preview's controller is handed this
 * panel as its IPitFighter, so the local values, not the saved ones, are what it is given. Submit
 * sends the local values, Cancel recopies the saved ones, and HasChanged compares the two to gate
 * Submit, Cancel, Exit and the portrait capture that LateUpdate performs.
 */
using System;
using NUtility.Shared;
using Brarator.Unity;
using Brarator.Unity.Utilities;
using ThePit.Logic;
using ThePit.Logic.Battles;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using ThePit.Logic.Players;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EditFighterHudPanel : DirePanelBase, IPitFighter
{
    public GameObject SubmitButton;
    public GameObject CancelButton;
    public GameObject[] EnableOnMyFighter;
    public TextMeshProUGUI FighterName;
    public RawImage RealTimePortraitBackground;
    public RawImage RealTimePortrait;
    public RawImage RealTimePortraitFrame;

    public TextMeshProUGUI ToggleSexText;
    public TextMeshProUGUI ToggleHelmetText;
    public Image ToggleHelmetForeground;
    public TextMeshProUGUI ToggleShowWeaponsText;
    public Image ToggleShowWeaponsForeground;

    public TextMeshProUGUI ToggleVanityText;
    public TextMeshProUGUI PoseText;
    public TextMeshProUGUI VoiceText;
    public TextMeshProUGUI SceneText;
    public Image ToggleVanityForeground;

    public Texture2D[] PortraitBackgrounds;

    public Texture2D FramePlayer;
    public Texture2D FrameMinion;
    public Texture2D FrameOfficer;
    public Texture2D FrameLeader;

    // Scene names
    public string PedestalSceneGood;
    public string PedestalSceneEvil;
    public string PedestalSceneFire;
    public string PedestalSceneIce;
    public string PedestalSceneLightning;
    public string PedestalSceneNature;
    public string PedestalSceneBattle;

    public RuntimeAnimatorController PoseAnimationController;

    /// <summary>
    /// Earliest time a network action may be sent. It starts at float.MinValue so the first click
    /// always goes through; submit and the three direct toggles share it, and each one pushes it
    /// one second ahead.
    /// </summary>
    private float _nextNetActionTime = float.MinValue;
    private PitFighter _fighter;
    private FighterController _activeController;
    /// <summary>
    /// Time of the preview's next automatic taunt. It is set 5 seconds after a new preview spawns,
    /// then 15 to 25 seconds apart.
    /// </summary>
    private float _nextTauntTime;
    /// <summary>
    /// The prefab, sex, race and armor last used for the preview. Caching them means the prefab
    /// lookup runs only when one of the three keys differs.
    /// </summary>
    private PitCharacter _lastPrefab;
    /// <summary>
    /// Count of local edits since the last reset. It is added into LastChangedId so each click
    /// changes that total.
    /// </summary>
    private int _lastChangedId;
    /// <summary>
    /// Pedestal whose scene was last loaded. Cleanup resets it to default so that any other
    /// Pedestal value triggers a fresh scene load.
    /// </summary>
    private FighterPortraitPedestal _lastPedestal;
    /// <summary>
    /// Set by OnClick_Portrait and consumed once by LateUpdate.
    /// </summary>
    private bool _takePicture;

    private SexType _lastFighterSex;
    private RaceType _lastFighterRace;
    private ArmorType _lastFighterArmor;

    /// <summary>
    /// True when any local edit value differs from the fighter's saved visuals, and false with no
    /// fighter bound. Sex, helmet and vanity are not compared because their buttons send straight
    /// to the server.
    /// </summary>
    private bool HasChanged
    {
        get
        {
            if (_fighter == null)
                return false;

            FighterVisuals visuals = _fighter.Visuals;

            return HairType != visuals.HairType ||
                   HairColor != visuals.HairColor ||
                   SkinColor != visuals.SkinColor ||
                   Pose != visuals.Pose ||
                   Voice != visuals.Voice ||
                   HideWeapons != visuals.HideWeapons ||
                   PortraitBackground != visuals.PortraitBackground ||
                   Pedestal != visuals.Pedestal;
        }
    }

    /// <summary>
    /// These IPitFighter members forward to the bound fighter and fall back to int.MinValue, NULL,
    /// default or 0 when none is bound.
    /// </summary>
    public int Id => _fighter?.Id ?? int.MinValue;
    
    public string Name => _fighter?.Name;

    public FighterAiType AiType => _fighter?.AiType ?? FighterAiType.NULL;

    public FighterInstance MyInstance => _fighter?.Instance;

    public FighterType Type => _fighter?.Type ?? default(FighterType);

    public int Level => _fighter?.Level ?? 0;

    public SexType Sex => _fighter?.Sex ?? default(SexType);

    public RaceType Race => _fighter?.Race ?? default(RaceType);

    /// <summary>
    /// Local edit copies of the fighter's visuals. The byte ones wrap when stepped past their ends,
    /// so 0 minus one gives 255.
    /// </summary>
    public byte HairType { get; private set; }
    public byte HairColor { get; private set; }
    public byte SkinColor { get; private set; }
    public byte Pose { get; private set; }
    public byte Voice { get; private set; }
    public bool HideWeapons { get; private set; }
    public byte PortraitBackground { get; private set; }
    public FighterPortraitPedestal Pedestal { get; private set; }

    public bool ShowHelm => _fighter != null && _fighter.Visuals.ShowHelm;

    public bool ShowVanity => _fighter != null && _fighter.Visuals.ShowVanity;

    public WeaponItem MainHand => _fighter?.MainHand;

    public WeaponItem Offhand => _fighter?.Offhand;

    public ArmorItem Armor => _fighter?.Armor;

    public TrinketItem Trinket => _fighter?.Trinket;

    public PitPlayer Player => _fighter?.Player;

    /// <summary>
    /// Sums the panel's edit counter with the fighter's and its visuals' counters, so a change in
    /// any of the three changes the result. With no fighter bound it is int.MinValue.
    /// </summary>
    public int LastChangedId => _fighter == null ? int.MinValue : _lastChangedId + _fighter.LastChangedId + _fighter.Visuals.LastChangedId;

    public FighterController ActiveFighterController => _activeController;

    /// <summary>
    /// An open world map is closed first and consumes the key press.
    /// </summary>
    internal override void OnEscapePressed()
    {
        // First, if the world map is open, then hide it
        if (WorldMapManager.WorldMapIsVisible)
        {
            WorldMapManager.HideWorldMap();
            return;
        }

        this.DirePanelBase_Settings(false);
    }

    /// <summary>
    /// Cleanup destroys any earlier preview and clears the caches before the new fighter is bound.
    /// ResetVisualMods reads fighter.Visuals, so the fighter must not be null.
    /// </summary>
    public void Set(PitFighter fighter)
    {
        Cleanup();

        _fighter = fighter;

        ResetVisualMods();
    }

    public void Exit()
    {
        Cleanup();
        // Clearing alone would let the next update exit again, so the game is also switched back
        // to update mode.
        UiManager.SetUpdateGameMode();
    }

    /// <summary>
    /// Tears down the preview and every cache so the next update rebuilds from scratch, and hides
    /// the portrait builder if it is showing.
    /// </summary>
    private void Cleanup()
    {
        if (_activeController != null)
        {
            // Destroy takes effect at the frame's end: the preview stops now, or its next Update would
            // rebuild it from this panel with no fighter (RaceType.NULL).
            _activeController.enabled = false;
            Destroy(_activeController.gameObject);
        }

        _fighter = null;
        _lastPedestal = default(FighterPortraitPedestal);
        _lastFighterSex = default(SexType);
        _lastFighterRace = default(RaceType);
        _lastFighterArmor = default(ArmorType);
        _activeController = null;
        _lastPrefab = null;
        _takePicture = false;

        PortraitBuilderPanel portraitBuilderPanel = PanelManager.GetPanel<PortraitBuilderPanel>();
        if (portraitBuilderPanel != null && portraitBuilderPanel.gameObject.activeSelf)
        {
            portraitBuilderPanel.Hide();
        }
    }

    protected override void OnPanelAwake()
    {
    }

    protected override void OnPanelStart()
    {
        // Set the real time portrait
        Camera cam = DireCameraManager.Instance.PortraitCamera;
        // The preview is shown live by displaying the portrait camera's render target directly.
        RealTimePortrait.texture = cam.targetTexture;
    }

    protected override void OnPanelDestroy()
    {
    }

    protected override void OnPanelShow()
    {
    }

    protected override void OnPanelHide()
    {
        Cleanup();
    }

    /// <summary>
    /// The checks run in a fixed order. Leaving edit mode cleans up, a pending load or mode change
    /// waits, and a missing fighter, unloaded fighter or missing local player exits. Only after all
    /// of these does the preview get built and the UI refreshed.
    /// </summary>
    protected override void OnPanelUpdate()
    {
        if (UiManager.Mode != ClientGameMode.EditFighter)
        {
            Cleanup();
            return;
        }
        
        if (UiManager.IsLoadPending || UiManager.IsModeChangePending)
            return;

        if (_fighter == null || !_fighter.IsLoaded)
        {
            Exit();
            return;
        }

        PitPlayer myPlayer = ClientManager.MyPlayer;
        if (myPlayer == null)
        {
            Exit();
            return;
        }

        // Update the scene pedestal before returning
        if (Pedestal != _lastPedestal)
        {
            // The pedestal is recorded before loading so the scene loads once per change. The
            // default branch covers Good, NULL and any unlisted value.
            _lastPedestal = Pedestal;
            switch (Pedestal)
            {
                default:
                    DireSceneManager.Load(PedestalSceneGood);
                    break;
                case FighterPortraitPedestal.Evil:
                    DireSceneManager.Load(PedestalSceneEvil);
                    break;
                case FighterPortraitPedestal.Fire:
                    DireSceneManager.Load(PedestalSceneFire);
                    break;
                case FighterPortraitPedestal.Ice:
                    DireSceneManager.Load(PedestalSceneIce);
                    break;
                case FighterPortraitPedestal.Lightning:
                    DireSceneManager.Load(PedestalSceneLightning);
                    break;
                case FighterPortraitPedestal.Nature:
                    DireSceneManager.Load(PedestalSceneNature);
                    break;
                case FighterPortraitPedestal.Battle:
                    DireSceneManager.Load(PedestalSceneBattle);
                    break;
            }

            // The rest of the frame is skipped while the scene changes, and the preview is built
            // on a later update.
            return;
        }

        ProcessKeyInputs();
        // Controls in EnableOnMyFighter are shown only to the fighter's owner or a super user.
        SbBehaviour.SetEnabled(EnableOnMyFighter, _fighter.Player == myPlayer || myPlayer.SuperUser);

        // Test for character prop change
        SexType sex = _fighter.Sex;
        RaceType race = _fighter.Race;
        // A fighter with no armor picks its prefab as if wearing Cloth.
        ArmorType armor = _fighter.Armor == null ? ArmorType.Cloth : _fighter.Armor.Type;
        PitCharacter prefab = _lastPrefab;
        if (sex != _lastFighterSex || race != _lastFighterRace || armor != _lastFighterArmor)
        {
            prefab = DireFighterPrefabManager.Get(race, sex, armor);
        }

        // Didn't get a prefab
        if (prefab == null)
        {
            Exit();
            return;
        }

        _lastFighterSex = sex;
        _lastFighterRace = race;
        _lastFighterArmor = armor;

        // A new preview is made when none exists or the prefab changed, for example after a sex
        // toggle comes back from the server. The old one is destroyed first.
        if (_activeController == null || _lastPrefab != prefab)
        {
            if (_activeController != null)
            {
                Destroy(_activeController.gameObject);
            }

            _lastPrefab = prefab;
            _nextTauntTime = Time.time + 5f;
            PitCharacter newCharacter = Instantiate(prefab);
            _activeController = newCharacter.gameObject.GetOrAddComponent<FighterController>();
            _activeController.SetFighter(this);
            _activeController.SnapToLocation();
            // The height is set after SnapToLocation, so it overrides whatever position the snap
            // chose.
            _activeController.transform.position = new Vector3(0, DireBattleManager.CharactersY, 0);
            _activeController.SetAnimatorController(PoseAnimationController);
            _activeController.SetCharacterEditPose(Pose);
            // Keeps the preview alive across the pedestal scene loads. Only Cleanup or a prefab
            // swap removes it.
            DontDestroyOnLoad(newCharacter.gameObject);
        }

        if (Time.time >= _nextTauntTime)
        {
            SetNextTauntTime();
            _activeController.DoCharacterEditTaunt();
        }

        // Shown one-based and wrapped by the pose count, so Pose 0 reads "Pose 1".
        PoseText.text = "Pose " + (1 + Pose % PitConstants.TOTAL_FIGHTER_POSE_COUNT);
        VoiceText.text = GetVoiceDescription(Voice);
        SceneText.text = Pedestal + "\nScene";

        ToggleSexText.text = _fighter.Sex == SexType.Female ? "Female" : "Male";

        FighterName.text = _fighter.LongName;

        _activeController.SetCharacterEditShowWeapons(!HideWeapons);
        UiManager.SetUiToggleButton(ToggleShowWeaponsForeground, ToggleShowWeaponsText, !HideWeapons, false);

        UiManager.SetUiToggleButton(ToggleHelmetForeground, ToggleHelmetText, _fighter.Visuals.ShowHelm, false);
        UiManager.SetUiToggleButton(ToggleVanityForeground, ToggleVanityText, _fighter.Visuals.ShowVanity, false);
        SbBehaviour.SetEnabled(SubmitButton, HasChanged);
        SbBehaviour.SetEnabled(CancelButton, HasChanged);

        // The background index wraps by the array length. With 5 textures, PortraitBackground 7
        // picks index 2.
        RealTimePortraitBackground.texture = PortraitBackgrounds[PortraitBackground % PortraitBackgrounds.Length];

        // Staff members' heroes get the officer frame whatever their AI type.
        bool superUser = _fighter.Player != null && _fighter.Player.StaffMember && _fighter.Type == FighterType.Hero;
        RealTimePortraitFrame.texture = GetFrame(superUser, _fighter.AiType);
    }

    private void SetNextTauntTime()
    {
        // Schedules the next taunt a random 15 to 25 seconds ahead.
        _nextTauntTime = Time.time + 15f + (RNG.R.NextFloat() * 10f);
    }

    /// <summary>
    /// The capture runs after the frame's updates, only when a preview exists and nothing is
    /// loading. The flag is cleared first so the capture happens once. The merged image stacks the
    /// background, the rendered preview and the frame that are currently displayed, and is handed
    /// to the portrait builder.
    /// </summary>
    private void LateUpdate()
    {
        if (!_takePicture)
            return;

        if (_fighter == null || _activeController == null)
            return;

        if (UiManager.IsLoadPending || UiManager.IsModeChangePending)
            return;

        _takePicture = false;

        Texture2D backgroundTexture = RealTimePortraitBackground.texture as Texture2D;
        RenderTexture characterTexture = RealTimePortrait.texture as RenderTexture;
        Texture2D characterImportTexture = ImageHelper.RenderTextureToTexture2D(characterTexture);
        Texture2D frameTexture = RealTimePortraitFrame.texture as Texture2D;
        Texture2D finalImage = ImageHelper.MergeTextures(backgroundTexture, characterImportTexture, frameTexture, false);
        PortraitBuilderPanel portraitBuilderPanel = PanelManager.ShowPanel<PortraitBuilderPanel>();
        portraitBuilderPanel.Set(_fighter, finalImage);
    }

    /// <summary>
    /// Holding U hides the whole UI canvas, and releasing it shows the canvas again. The enabled
    /// checks avoid setting it every frame.
    /// </summary>
    private void ProcessKeyInputs()
    {
        Canvas canvas = UiManager.Instance.MyCanvas;
        if (Input.GetKey(KeyCode.U))
        {
            // Disable the UI canvas
            if (canvas.enabled)
                canvas.enabled = false;
        }
        else if (!canvas.enabled)
        {
            // Enable the UI canvas
            canvas.enabled = true;
        }
    }

    /// <summary>
    /// The staff flag wins over the AI type. Otherwise Minion gets the minion frame, Officer the
    /// officer frame, Leader or Deity the leader frame, and anything else, NULL included, the
    /// player frame.
    /// </summary>
    private Texture2D GetFrame(bool superUser, FighterAiType aiType)
    {
        if (superUser)
            return FrameOfficer;

        switch (aiType)
        {
            default:
                return FramePlayer;
            case FighterAiType.Minion:
                return FrameMinion;
            case FighterAiType.Officer:
                return FrameOfficer;
            case FighterAiType.Leader:
            case FighterAiType.Deity:
                return FrameLeader;
        }
    }

    public void OnClick_Submit()
    {
        if (Time.time < _nextNetActionTime)
            return;

        _nextNetActionTime = Time.time + 1f;

        // All eight local values go in one request. They stay as edited here, and HasChanged
        // clears only once the fighter's visuals report the same values.
        ClientManager.Client.DoFighterApplyVisualChanges(_fighter, HairType, HairColor, SkinColor, Pedestal, Pose, Voice, HideWeapons, PortraitBackground);
    }

    public void OnClick_Cancel()
    {
        ResetVisualMods();
    }

    public void OnClick_Exit()
    {
        // Exit is refused, with a popup, while unsubmitted edits exist.
        if (TestPendingChanges()) return;
        Exit();
    }

    /// <summary>
    /// Sex, helmet and vanity are not edited locally. Each click sends a request at once, throttled
    /// by the shared one-second timer.
    /// </summary>
    public void OnClick_ToggleSex()
    {
        if (Time.time < _nextNetActionTime)
            return;

        _nextNetActionTime = Time.time + 1f;

        ClientManager.Client.DoFighterToggleSex(_fighter);
    }

    public void OnClick_ToggleHelmet()
    {
        if (Time.time < _nextNetActionTime)
            return;

        _nextNetActionTime = Time.time + 1f;

        ClientManager.Client.DoFighterToggleHelm(_fighter);
    }

    public void OnClick_ToggleVanity()
    {
        if (Time.time < _nextNetActionTime)
            return;

        _nextNetActionTime = Time.time + 1f;

        ClientManager.Client.DoFighterToggleVanity(_fighter);
    }

    public void OnClick_Portrait()
    {
        if (TestPendingChanges()) return;
        // A capture needs no pending edits, so the image shows the look that is saved.
        _takePicture = true;
    }

    public void OnClick_HairBack()
    {
        // Nothing clamps the value here; it wraps as a byte, so 0 steps back to 255.
        HairType--;
        _lastChangedId++;
        OnPanelUpdate();
    }

    public void OnClick_HairForward()
    {
        HairType++;
        _lastChangedId++;
        OnPanelUpdate();
    }

    public void OnClick_HairColorBack()
    {
        HairColor--;
        _lastChangedId++;
        OnPanelUpdate();
    }

    public void OnClick_HairColorForward()
    {
        HairColor++;
        _lastChangedId++;
        OnPanelUpdate();
    }

    public void OnClick_SkinColorBack()
    {
        SkinColor--;
        _lastChangedId++;
        OnPanelUpdate();
    }

    public void OnClick_SkinColorForward()
    {
        SkinColor++;
        _lastChangedId++;
        OnPanelUpdate();
    }

    public void OnClick_ToggleHideWeapons()
    {
        HideWeapons = !HideWeapons;
        _lastChangedId++;
        OnPanelUpdate();
    }

    /// <summary>
    /// Stepping back from 0 wraps the byte to 255, which is at or above the pose count, so the
    /// value is replaced with the fixed 21. The new pose is pushed to the preview, and the taunt is
    /// postponed so it does not cut the pose short.
    /// </summary>
    public void OnClick_PoseBack()
    {
        Pose--;
        if (Pose >= PitConstants.TOTAL_FIGHTER_POSE_COUNT)
            Pose = 21;
        _lastChangedId++;
        OnPanelUpdate();
        _activeController.SetCharacterEditPose(Pose);
        SetNextTauntTime();
    }

    public void OnClick_PoseForward()
    {
        Pose++;
        // Wraps to the first pose after the last one.
        if (Pose >= PitConstants.TOTAL_FIGHTER_POSE_COUNT)
            Pose = 0;
        _lastChangedId++;
        OnPanelUpdate();
        _activeController.SetCharacterEditPose(Pose);
        SetNextTauntTime();
    }

    public void OnClick_VoiceBack()
    {
        Voice--;
        _lastChangedId++;
        OnPanelUpdate();
        // Plays a taunt at once so the newly chosen voice is heard, then delays the automatic
        // taunt.
        DireAudioManager.ForceFirstTaunt(_activeController.gameObject, this, 0f);
        SetNextTauntTime();
    }

    public void OnClick_VoiceForward()
    {
        Voice++;
        _lastChangedId++;
        OnPanelUpdate();
        DireAudioManager.ForceFirstTaunt(_activeController.gameObject, this, 0f);
        SetNextTauntTime();
    }

    public void OnClick_PortraitBackgroundBack()
    {
        PortraitBackground--;
        _lastChangedId++;
        OnPanelUpdate();
    }

    public void OnClick_PortraitBackgroundForward()
    {
        PortraitBackground++;
        _lastChangedId++;
        OnPanelUpdate();
    }

    public void OnClick_PedestalBack()
    {
        // Cycles from NULL back to Battle, so the range depends on those two being the enum's
        // lowest and highest values.
        if (Pedestal <= FighterPortraitPedestal.NULL)
            Pedestal = FighterPortraitPedestal.Battle;
        else
            Pedestal--;
        _lastChangedId++;
        OnPanelUpdate();
    }

    public void OnClick_PedestalForward()
    {
        // Steps forward through the enum and wraps from Battle to NULL, the mirror of the back
        // button.
        if (Pedestal >= FighterPortraitPedestal.Battle)
            Pedestal = FighterPortraitPedestal.NULL;
        else
            Pedestal++;
        _lastChangedId++;
        OnPanelUpdate();
    }

    public void OnClick_PortraitZoomIn()
    {
        // A smaller orthographic size shows less of the scene, so it zooms in.
        ChangePortraitCamZoom(-0.1f);
    }

    public void OnClick_PortraitZoomOut()
    {
        ChangePortraitCamZoom(0.1f);
    }

    /// <summary>
    /// Discards local edits by recopying the fighter's saved visuals and zeroing the edit counter.
    /// The pose is pushed to an existing preview because the preview takes a pose only when spawned
    /// or when a pose button is clicked.
    /// </summary>
    private void ResetVisualMods()
    {
        FighterVisuals visuals = _fighter.Visuals;
        HairType = visuals.HairType;
        HairColor = visuals.HairColor;
        SkinColor = visuals.SkinColor;
        Pedestal = visuals.Pedestal;
        Pose = visuals.Pose;
        Voice = visuals.Voice;
        HideWeapons = visuals.HideWeapons;
        PortraitBackground = visuals.PortraitBackground;
        _lastChangedId = 0;

        if (_activeController != null)
        {
            _activeController.SetCharacterEditPose(Pose);
        }

        OnPanelUpdate();
    }

    private bool TestPendingChanges()
    {
        // Returns true, after showing a popup, when pending edits must block the caller.
        if (!HasChanged) return false;
        PopupManager.Show("Pending Changes", "You must SUBMIT or CANCEL pending changes!");
        return true;
    }

    /// <summary>
    /// The remainder by 3 picks the pitch and the quotient picks the number, wrapped to 1 through
    /// 10. For 7, 7 % 3 = 1 gives MID and 7 / 3 = 2 gives "Voice 3 MID". For 31, 31 / 3 = 10, which
    /// wraps to "Voice 1 MID". Callers pass a byte, so no negative remainders occur.
    /// </summary>
    private static string GetVoiceDescription(int voiceId)
    {
        switch (voiceId % 3)
        {
            default:
                return "Voice " + (1 + (voiceId / 3) % 10) + " HIGH";
            case 1:
                return "Voice " + (1 + (voiceId / 3) % 10) + " MID";
            case 2:
                return "Voice " + (1 + (voiceId / 3) % 10) + " LOW";
        }
    }

    /// <summary>
    /// The size is clamped to the range 0.2 to 0.4. From 0.35, zooming out gives 0.45, which is
    /// stored as 0.4. Nothing happens when there is no portrait camera.
    /// </summary>
    private static void ChangePortraitCamZoom(float delta)
    {
        Camera cam = DireCameraManager.Instance.PortraitCamera;
        if (cam == null) return;
        float newSize = cam.orthographicSize + delta;
        if (newSize < 0.2f)
        {
            cam.orthographicSize = 0.2f;
        }
        else if (newSize > 0.4f)
        {
            cam.orthographicSize = 0.4f;
        }
        else
        {
            cam.orthographicSize = newSize;
        }
    }
}

#region Game mode
/// <summary>
/// What the client is showing; UiManager picks it from the connection, the battle and the squad.
/// </summary>
public enum ClientGameMode
{
    NULL,
    Motd,
    MainMenu,
    Dungeon,
    Battle,
    EditFighter
}
#endregion

#region Character model
/// <summary>
/// How a weapon model is held and animated. The default, OneHandedMelee, is also what an empty
/// main hand is animated as.
/// </summary>
public enum CharacterWeaponCategory
{
    OneHandedMelee,
    TwoHandedMelee,
    Polearm,
    Shield,
    Bow,
    Crossbow_1h,
    Crossbow_2h,
    Throwing,
    OneHandedMagic,
    TwoHandedMagic
}

/// <summary>
/// Whether an attack with the weapon thrusts: Random lets a coin flip decide each attack.
/// </summary>
public enum CharacterWeaponThrust
{
    Random,
    Always,
    Never
}

/// <summary>
/// The PitCharacterAnimator call a CharacterAnimatorTesterEvent plays.
/// </summary>
public enum CharacterAnimatorTesterMethod
{
    DoIdle,
    DoMoveEnded,
    DoShocked,
    DoBurned,
    DoStunned,
    DoDeathFallForward,
    DoDeathFallBackward,
    DoDeathFallLeft,
    DoDeathFallRight,
    DoTaunt,
    DoPushedOther,
    DoBlock,
    DoDodgeLeft,
    DoDodgeRight,
    DoDodgeBack,
    DoParry,
    DoWasHealed,
    DoLoadMainWeapon,
    DoLoadOffhandWeapon,
    DoTurnLeft,
    DoTurnRight,
    DoRunForward,
    DoMoveForward,
    DoMoveBackward,
    DoMoveLeft,
    DoMoveRight,
    DoWasPushedForward,
    DoWasPushedBackward,
    DoWasPushedLeft,
    DoWasPushedRight,
    DoWasHitFromFront,
    DoWasHitFromBack,
    DoWasHitFromLeft,
    DoWasHitFromRight,
    AttackMainHand,
    AttackOffhand,
    GuardOn,
    GuardOff
}

/// <summary>
/// The movement a WalkAnimationTester plays.
/// </summary>
public enum WalkAnimationMode
{
    Forward,
    Backward,
    Left,
    Right,
    TurnLeft,
    TurnRight,
    Run
}
#endregion

#region Panels
/// <summary>
/// Which quest type the quest list shows; All shows every type.
/// </summary>
public enum QuestFilterType
{
    All,
    Solo,
    Community,
    Guild
}

/// <summary>
/// Quest level band: Low is 1 to 8, Mid 9 to 15, High 16 and up; Any does not filter.
/// </summary>
public enum QuestLevelFilter
{
    Any,
    Low,
    Mid,
    High
}

/// <summary>
/// Which stats a fighter's stat list shows.
/// </summary>
public enum FighterStatsDisplayMode
{
    Total,
    Gear,
    Base,
    Other
}

public enum CurrencyType
{
    None
}
#endregion

#region Managers
/// <summary>
/// The battle camera: Snap turns to the acting fighter, Free keeps the player's angle and Spectate
/// watches from the nearest spectate position.
/// </summary>
public enum BattleModeCameraBehavior
{
    Snap,
    Free,
    Spectate
}

public enum PortraitLoadState
{
    WaitingToLoad,
    Loading,
    Loaded,
    FailedToLoad
}
#endregion

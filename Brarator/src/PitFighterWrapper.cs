/*
 * Adapts a PitFighter to IPitFighter by forwarding each member to the wrapped fighter, reading the
 * look members through its Visuals. Besides the fighter reference, the wrapper stores nothing, so
 * each getter reads the fighter at call time. The constructor does no null check, so a null
 * fighter fails only when a member is first read.
 */
using ThePit.Logic;
using ThePit.Logic.Battles;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using ThePit.Logic.Players;

public class PitFighterWrapper : IPitFighter
{
    private readonly PitFighter _fighter;

    public PitFighterWrapper(PitFighter fighter)
    {
        _fighter = fighter;
    }

    public FighterInstance MyInstance { get { return _fighter.Instance; } }




    public int LastChangedId => _fighter.LastChangedId;
    public int Id => _fighter.Id;
    public string Name => _fighter.Name;

    public FighterAiType AiType => _fighter.AiType;
    public FighterType Type => _fighter.Type;
    public RaceType Race => _fighter.Race;
    public int Level => _fighter.Level;
    public SexType Sex => _fighter.Sex;
    /// <summary>
    /// These members read Visuals on every call, so the fighter's Visuals must be non-null whenever
    /// they are used.
    /// </summary>
    public byte HairType => _fighter.Visuals.HairType;
    public byte HairColor => _fighter.Visuals.HairColor;
    public byte SkinColor => _fighter.Visuals.SkinColor;
    public FighterPortraitPedestal Pedestal => _fighter.Visuals.Pedestal;
    public byte Pose => _fighter.Visuals.Pose;
    public byte Voice => _fighter.Visuals.Voice;
    public byte PortraitBackground => _fighter.Visuals.PortraitBackground;
    public bool ShowHelm => _fighter.Visuals.ShowHelm;
    public bool ShowVanity => _fighter.Visuals.ShowVanity;

    public WeaponItem MainHand => _fighter.MainHand;
    public WeaponItem Offhand => _fighter.Offhand;
    public ArmorItem Armor => _fighter.Armor;
    public TrinketItem Trinket => _fighter.Trinket;

    public PitPlayer Player => _fighter.Player;
}

using ThePit.Logic;
using ThePit.Logic.Battles;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;

/// <summary>
/// What a character model, its sounds and its prefab need from a fighter. PitFighterWrapper reads
/// it from a PitFighter; EditFighterHudPanel shows unsaved edits through it.
/// </summary>
public interface IPitFighter
{
    int Id { get; }
    string Name { get; }
    int LastChangedId { get; }
    FighterInstance MyInstance { get; }

    FighterAiType AiType { get; }
    FighterType Type { get; }
    RaceType Race { get; }
    SexType Sex { get; }

    byte HairType { get; }
    byte HairColor { get; }
    byte SkinColor { get; }
    byte Voice { get; }
    bool ShowHelm { get; }
    bool ShowVanity { get; }

    WeaponItem MainHand { get; }
    WeaponItem Offhand { get; }
    ArmorItem Armor { get; }
}

/*
 * Holds one GameObject reference per race and returns the one that matches a given race value. The
 * class is marked Serializable, so Unity stores these fields as part of whatever component or
 * asset contains the object. Get is a plain switch from each race value to its own field. It
 * returns whatever the field holds, and that is null if nothing was assigned to it. A race value
 * with no case throws instead of returning null.
 */
using System;
using UnityEngine;

using ThePit.Logic.Fighters;

using Type = ThePit.Logic.Fighters.RaceType;

/// <summary>
/// Serializable lets Unity save these public fields inside a containing MonoBehaviour or
/// ScriptableObject. It also lets them be assigned in the inspector; without it they would not be
/// stored.
/// </summary>
[Serializable]
public class DireGameObjectByRace {
    /// <summary>
    /// Each field is read only through its matching case in Get, so a new race needs both a new
    /// field here and a new case there.
    /// </summary>
    public GameObject Reaper;
    public GameObject Imp;
    public GameObject Homunculus;
    public GameObject Gargoyle;
    public GameObject Demon;
    public GameObject Gorgon;
    public GameObject Nymph;
    public GameObject Succubus;
    public GameObject Zombie;
    public GameObject Ghoul;
    public GameObject Wight;
    public GameObject Mummy;
    public GameObject Skeleton;
    public GameObject Lich;
    public GameObject GiantFrost;
    public GameObject GiantFire;
    public GameObject GiantStone;
    public GameObject GiantStorm;
    public GameObject GiantHill;
    public GameObject TrollIce;
    public GameObject TrollFire;
    public GameObject TrollStone;
    public GameObject TrollStorm;
    public GameObject TrollForest;
    public GameObject TrollCave;
    public GameObject Human;
    public GameObject Cultist;
    public GameObject Barbarian;
    public GameObject Dwarf;
    public GameObject Halfling;
    public GameObject DarkElf;
    public GameObject HighElf;
    public GameObject WoodElf;
    public GameObject Gnome;
    public GameObject Vampire;
    public GameObject Drooge;
    public GameObject Goblin;
    public GameObject Hobgoblin;
    public GameObject Krolv;
    public GameObject Kobold;
    public GameObject Ogre;
    public GameObject Hissling;
    public GameObject Dragonite;
    public GameObject Orc;
    public GameObject Werewolf;
    public GameObject Vultare;
    public GameObject Minotaur;
    public GameObject Cyclops;
    public GameObject ElementalEarth;
    public GameObject ElementalFire;
    public GameObject ElementalPoison;
    public GameObject ElementalDisease;
    public GameObject ElementalLightning;
    public GameObject ElementalCold;
    public GameObject GolemEarth;
    public GameObject GolemFire;
    public GameObject GolemStorm;
    public GameObject GolemIce;
    public GameObject GolemVenom;
    public GameObject GolemMarble;
    public GameObject GolemFlesh;
    /// <summary>
    /// This field's name is shorter than the enum member it serves, which is Huppopotamus. The
    /// pairing exists only in the switch below.
    /// </summary>
    public GameObject Huppo;
    /// <summary>
    /// The race parameter uses the Type alias declared in the usings for
    /// ThePit.Logic.Fighters.RaceType, not System.Type. The result is the field for that race and
    /// can be null if the field was never assigned. Callers must check for null, because a missing
    /// reference is not an error here.
    /// </summary>
    public GameObject Get(Type race) {
        switch (race) {
            case Type.Reaper:            return this.Reaper;
            case Type.Imp:                return this.Imp;
            case Type.Homunculus:        return this.Homunculus;
            case Type.Gargoyle:            return this.Gargoyle;
            case Type.Demon:            return this.Demon;
            case Type.Gorgon:            return this.Gorgon;
            case Type.Nymph:            return this.Nymph;
            case Type.Succubus:            return this.Succubus;
            case Type.Zombie:            return this.Zombie;
            case Type.Ghoul:            return this.Ghoul;
            case Type.Wight:            return this.Wight;
            case Type.Mummy:            return this.Mummy;
            case Type.Skeleton:            return this.Skeleton;
            case Type.Lich:                return this.Lich;
            case Type.GiantFrost:        return this.GiantFrost;
            case Type.GiantFire:        return this.GiantFire;
            case Type.GiantStone:        return this.GiantStone;
            case Type.GiantStorm:        return this.GiantStorm;
            case Type.GiantHill:        return this.GiantHill;
            case Type.TrollIce:            return this.TrollIce;
            case Type.TrollFire:        return this.TrollFire;
            case Type.TrollStone:        return this.TrollStone;
            case Type.TrollStorm:        return this.TrollStorm;
            case Type.TrollForest:        return this.TrollForest;
            case Type.TrollCave:        return this.TrollCave;
            case Type.Human:            return this.Human;
            case Type.Cultist:            return this.Cultist;
            case Type.Barbarian:        return this.Barbarian;
            case Type.Dwarf:            return this.Dwarf;
            case Type.Halfling:            return this.Halfling;
            case Type.DarkElf:            return this.DarkElf;
            case Type.HighElf:            return this.HighElf;
            case Type.WoodElf:            return this.WoodElf;
            case Type.Gnome:            return this.Gnome;
            case Type.Vampire:            return this.Vampire;
            case Type.Drooge:            return this.Drooge;
            case Type.Goblin:            return this.Goblin;
            case Type.Hobgoblin:        return this.Hobgoblin;
            case Type.Krolv:            return this.Krolv;
            case Type.Kobold:            return this.Kobold;
            case Type.Ogre:                return this.Ogre;
            case Type.Hissling:            return this.Hissling;
            case Type.Dragonite:        return this.Dragonite;
            case Type.Orc:                return this.Orc;
            case Type.Werewolf:            return this.Werewolf;
            case Type.Vultare:            return this.Vultare;
            case Type.Minotaur:            return this.Minotaur;
            case Type.Cyclops:            return this.Cyclops;
            case Type.ElementalEarth:    return this.ElementalEarth;
            case Type.ElementalFire:    return this.ElementalFire;
            case Type.ElementalPoison:    return this.ElementalPoison;
            case Type.ElementalDisease:    return this.ElementalDisease;
            case Type.ElementalLightning:    return this.ElementalLightning;
            case Type.ElementalCold:        return this.ElementalCold;
            case Type.GolemEarth:        return this.GolemEarth;
            case Type.GolemFire:        return this.GolemFire;
            case Type.GolemStorm:        return this.GolemStorm;
            case Type.GolemIce:            return this.GolemIce;
            case Type.GolemVenom:        return this.GolemVenom;
            case Type.GolemMarble:        return this.GolemMarble;
            case Type.GolemFlesh:        return this.GolemFlesh;
            // This is the one case where the enum member and the field name differ, so renaming
            // either side means updating this line.
            case Type.Huppopotamus:            return this.Huppo;
            // A race added to the enum without a case here throws EnumValueException and does not
            // return null. The same happens for a value cast from an integer outside the listed
            // members.
            default: throw new NUtility.Shared.EnumValueException();
        }
    }
}

/*
 * Maps a fighter race to its per-armor object table, with one serialized field per race. Unlike
 * the audio table, each giant and golem variant has its own entry here.
 */
using System;
using ThePit.Logic.Fighters;

[Serializable]
public class FighterObjectsByRace
{
    public FighterObjectsByArmor Demon;
    public FighterObjectsByArmor Succubus;
    public FighterObjectsByArmor Zombie;
    public FighterObjectsByArmor Skeleton;
    public FighterObjectsByArmor Lich;
    public FighterObjectsByArmor GiantFrost;
    public FighterObjectsByArmor GiantFire;
    public FighterObjectsByArmor GiantStone;
    public FighterObjectsByArmor GiantStorm;
    public FighterObjectsByArmor GiantHill;
    public FighterObjectsByArmor Human;
    public FighterObjectsByArmor Cultist;
    public FighterObjectsByArmor DarkElf;
    public FighterObjectsByArmor Vampire;
    public FighterObjectsByArmor GolemEarth;
    public FighterObjectsByArmor GolemFire;
    public FighterObjectsByArmor GolemStorm;
    public FighterObjectsByArmor GolemIce;
    public FighterObjectsByArmor Huppopotamus;

    /// <summary>
    /// Each listed race returns its own field. Any other race value falls through to the Human
    /// table.
    /// </summary>
    public FighterObjectsByArmor Get(RaceType race)
    {
        switch (race)
        {
            case RaceType.Demon:
                return Demon;
            case RaceType.Succubus:
                return Succubus;
            case RaceType.Zombie:
                return Zombie;
            case RaceType.Skeleton:
                return Skeleton;
            case RaceType.Lich:
                return Lich;
            case RaceType.GiantFrost:
                return GiantFrost;
            case RaceType.GiantFire:
                return GiantFire;
            case RaceType.GiantStone:
                return GiantStone;
            case RaceType.GiantStorm:
                return GiantStorm;
            case RaceType.GiantHill:
                return GiantHill;
            case RaceType.Cultist:
                return Cultist;
            case RaceType.DarkElf:
                return DarkElf;
            case RaceType.Vampire:
                return Vampire;
            case RaceType.GolemEarth:
                return GolemEarth;
            case RaceType.GolemFire:
                return GolemFire;
            case RaceType.GolemStorm:
                return GolemStorm;
            case RaceType.GolemIce:
                return GolemIce;
            case RaceType.Huppopotamus:
                return Huppopotamus;
            default:
                return Human;
        }
    }
}

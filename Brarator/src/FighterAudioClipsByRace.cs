/*
 * Selects the audio clip set for a fighter's voice from a serializable table that holds one
 * FighterAudioClips entry per voice. Non-human races pick their set by race alone, or by race and
 * sex. All other races pick one of the numbered human male or female sets from the voice id, so
 * fighters of the same race can sound different.
 */
using System;
using ThePit.Logic.Fighters;
using UnityEngine;

[Serializable]
public class FighterAudioClipsByRace
{
    public FighterAudioClips Demon;
    public FighterAudioClips Succubus;
    public FighterAudioClips Zombie;
    public FighterAudioClips Skeleton;
    public FighterAudioClips Lich;
    public FighterAudioClips Giant;
    public FighterAudioClips HumanMale1;
    public FighterAudioClips HumanMale2;
    public FighterAudioClips HumanMale3;
    public FighterAudioClips HumanMale4;
    public FighterAudioClips HumanMale5;
    public FighterAudioClips HumanMale6;
    public FighterAudioClips HumanMale7;
    public FighterAudioClips HumanMale8;
    public FighterAudioClips HumanMale9;
    public FighterAudioClips HumanMale10;
    public FighterAudioClips HumanFemale1;
    public FighterAudioClips HumanFemale2;
    public FighterAudioClips HumanFemale3;
    public FighterAudioClips HumanFemale4;
    public FighterAudioClips HumanFemale5;
    public FighterAudioClips HumanFemale6;
    public FighterAudioClips HumanFemale7;
    public FighterAudioClips HumanFemale8;
    public FighterAudioClips ElfMale;
    public FighterAudioClips ElfFemale;
    public FighterAudioClips VampireMale;
    public FighterAudioClips VampireFemale;
    public FighterAudioClips Golem;
    public FighterAudioClips HuppopoMale;
    public FighterAudioClips HuppopoFemale;

    /// <summary>
    /// The race switch runs first and returns directly, so voiceId only matters for races without a
    /// case here, such as Cultist.
    /// </summary>
    public FighterAudioClips Get(int voiceId, bool isFemale, RaceType race)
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
            // All five giant variants share one Giant set, and all four golem variants below share
            // one Golem set.
            case RaceType.GiantFire:
            case RaceType.GiantStone:
            case RaceType.GiantStorm:
            case RaceType.GiantHill:
                return Giant;
            case RaceType.DarkElf:
                return isFemale ? ElfFemale : ElfMale;
            case RaceType.Vampire:
                return isFemale ? VampireFemale : VampireMale;
            case RaceType.GolemEarth:
            case RaceType.GolemFire:
            case RaceType.GolemStorm:
            case RaceType.GolemIce:
                return Golem;
            case RaceType.Huppopotamus:
                return isFemale ? HuppopoFemale : HuppopoMale;
        }

        // Groups voice ids in runs of three and cycles through ten buckets. For example, voiceId
        // 47 gives 47 / 3 = 15, and 15 % 10 = 5, so the result is HumanFemale6 or HumanMale6. A
        // negative id gives a negative bucket, which falls to the default case.
        switch ((voiceId / 3) % 10)
        {
            case 1:
                return isFemale ? HumanFemale2 : HumanMale2;
            case 2:
                return isFemale ? HumanFemale3 : HumanMale3;
            case 3:
                return isFemale ? HumanFemale4 : HumanMale4;
            case 4:
                return isFemale ? HumanFemale5 : HumanMale5;
            case 5:
                return isFemale ? HumanFemale6 : HumanMale6;
            case 6:
                return isFemale ? HumanFemale7 : HumanMale7;
            case 7:
                return isFemale ? HumanFemale8 : HumanMale8;
            case 8:
                // There are only eight female sets, so buckets 8 and 9 reuse HumanFemale1 and
                // HumanFemale4 for female fighters, while male fighters get HumanMale9 and
                // HumanMale10.
                return isFemale ? HumanFemale1 : HumanMale9;
            case 9:
                return isFemale ? HumanFemale4 : HumanMale10;
            default:
                return isFemale ? HumanFemale1 : HumanMale1;
        }
    }
}

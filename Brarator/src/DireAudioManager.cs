/*
 * Plays the game's sound effects. Fighter race, armor, weapon category, enchantment and voice are
 * mapped to audio clips, which are played through fixed, reused pools of AudioSources. The static
 * Play* entry points check Instance, pick a clip through the Get* selectors, choose a pitch, and
 * pass the clip to Play3dSound, which moves the next pooled 3D source to the target. UI sounds
 * arrive either through the MessageManager subscriptions made in OnManagerAwake or through the
 * static shortcuts, and go through PlayUiSound. Both play paths must pass CanPlayClip, which holds
 * per-clip cooldowns and a master delay that OnManagerUpdate pushes forward while UiManager
 * reports a pending load or mode change.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using NUtility;
using NUtility.Shared;
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Events;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using UnityEngine;
using UnityEngine.UI;

#endregion

/// <summary>
/// Single manager reached through the static Instance from SbManager. The public clip and source
/// fields are filled outside this code, and every selector reads from them.
/// </summary>
public class DireAudioManager : SbManager<DireAudioManager>
{
    /// <summary>
    /// Footstep clips come in left and right pairs, one pair per RaceFootstepType. GetFootstep
    /// picks the pair and the foot.
    /// </summary>
    public AudioClip FootstepLeftHumanLight;
    public AudioClip FootstepRightHumanLight;

    public AudioClip FootstepLeftHumanHeavy;
    public AudioClip FootstepRightHumanHeavy;

    public AudioClip FootstepLeftClicking;
    public AudioClip FootstepRightClicking;

    public AudioClip FootstepLeftDemon;
    public AudioClip FootstepRightDemon;

    public AudioClip FootstepLeftGolem;
    public AudioClip FootstepRightGolem;

    public AudioClip FootstepLeftGiant;
    public AudioClip FootstepRightGiant;

    public AudioClip FootstepLeftMassive;
    public AudioClip FootstepRightMassive;

    public AudioClip FootstepLeftVampire;
    public AudioClip FootstepRightVampire;

    public AudioClip FootstepLeftSkeleton;
    public AudioClip FootstepRightSkeleton;

    /// <summary>
    /// The array fields hold alternative takes. Each play picks one element through the Random()
    /// extension.
    /// </summary>
    public AudioClip[] OnMageBlink;

    public AudioClip[] OnRogueShadowstep;

    public AudioClip[] OnImpactFist;

    public AudioClip[] OnImpactRanged;

    public AudioClip[] OnImpactShield;

    /// <summary>
    /// Slash and crush impacts come in light, medium and heavy tiers. GetImpactWeapon chooses a
    /// tier from the weapon category, whether it thrusts, and whether the hit is critical.
    /// </summary>
    public AudioClip[] OnImpactSlashLight;
    public AudioClip[] OnImpactSlashMedium;
    public AudioClip[] OnImpactSlashHeavy;

    public AudioClip[] OnImpactCrushLight;
    public AudioClip[] OnImpactCrushMedium;
    public AudioClip[] OnImpactCrushHeavy;

    public AudioClip[] OnImpactPoison;
    public AudioClip[] OnImpactDisease;

    public AudioClip[] OnImpactHoly;

    public AudioClip[] OnImpactLightning;
    public AudioClip[] OnImpactFrost;
    public AudioClip[] OnImpactFire;

    public AudioClip[] AttackBeginFist;

    public AudioClip[] AttackBeginOneHandedMelee;
    public AudioClip[] AttackBeginTwoHandedMelee;
    public AudioClip[] AttackBeginPolearm;

    public AudioClip[] AttackBeginBow;
    public AudioClip[] AttackBeginCrossbow;

    public AudioClip[] AttackBeginShield;

    public AudioClip[] AttackBeginOneHandedMagic;
    public AudioClip[] AttackBeginTwoHandedMagic;

    /// <summary>
    /// Used by GetAttackConnectMagic when a magic weapon connects. These are kept apart from the
    /// OnImpact enchant sets, which GetImpactMagic uses.
    /// </summary>
    public AudioClip[] OnAttackConnectPoison;
    public AudioClip[] OnAttackConnectDisease;

    public AudioClip[] OnAttackConnectHoly;

    public AudioClip[] OnAttackConnectLightning;
    public AudioClip[] OnAttackConnectFrost;
    public AudioClip[] OnAttackConnectFire;

    public AudioClip[] AttackConnectBow;
    public AudioClip[] AttackConnectCrossbow;
    public AudioClip[] AttackConnectThrowing;

    /// <summary>
    /// Used only for critical deaths, chosen by race in GetCriticalDeath instead of the voice's own
    /// death clips.
    /// </summary>
    public AudioClip[] CriticalDeathDefault;
    public AudioClip[] CriticalDeathSkeleton;
    public AudioClip[] CriticalDeathGolem;

    /// <summary>
    /// Voice clip sets looked up by voice id, sex and race. Each set carries ModPitch and ModVolume
    /// plus last-played clip fields, which the PlayOn* methods read and overwrite.
    /// </summary>
    public FighterAudioClipsByRace FighterSounds = new FighterAudioClipsByRace();

    /// <summary>
    /// Master gate in unscaled seconds. Sounds that do not ignore loading are refused until it
    /// passes. OnManagerUpdate keeps it one second ahead while a load or mode change is pending, so
    /// those sounds stay silent for about a second after the pending state clears.
    /// </summary>
    private static float _nextAnySoundTime;
    /// <summary>
    /// Compared against scaled Time.time. OnGotSomething sets it, and so does CanPlayClip whenever
    /// level-up, defeat or victory plays, which holds the got-something sound back for 3 seconds
    /// after those.
    /// </summary>
    private static float _nextGotSomethingTime;

    public AudioClip ClipUiButtonClick;

    public AudioClip ClipUiSbPanelShow;
    public AudioClip ClipUiSbPanelHide;

    public AudioClip ClipUiGotSilvers;
    public AudioClip ClipUiEquip;
    public AudioClip ClipUiChat;
    public AudioClip ClipUiLevelUp;

    public AudioClip ClipUiDefeat;
    public AudioClip ClipUiVictory;

    /// <summary>
    /// Cycled in order, not at random, by GetNextGotSomethingClip.
    /// </summary>
    public AudioClip[] ClipsUiGotSomething;

    /// <summary>
    /// Round-robin pools. Each play takes the next source and sets a new clip on it, so with N
    /// sources the play after N reuses the first one and replaces whatever it was doing.
    /// </summary>
    public AudioSource[] UiSources;
    public AudioSource[] Sources3d;

    /// <summary>
    /// Earliest unscaled time at which each clip may play again. Only CanPlayClip writes it, and
    /// only when it returns true.
    /// </summary>
    private readonly Dictionary<AudioClip, float> _nextCanPlayTime = new Dictionary<AudioClip, float>();

    /// <summary>
    /// Index of the source used last. Because it starts at 0 and is incremented before use, the
    /// first UI sound uses index 1 when the pool has more than one source.
    /// </summary>
    private int _lastUiSourceIndex;

    private int _last3dSourceIndex;
    /// <summary>
    /// Same pre-increment scheme as the source indexes, applied to ClipsUiGotSomething.
    /// </summary>
    private int _gotSomethingIndex;

    /// <summary>
    /// The race's GetFootstep extension turns armor and AI type into a RaceFootstepType, and
    /// leftFoot selects which clip of the pair to return. An unlisted footstep type throws
    /// EnumValueException instead of returning null, so every new RaceFootstepType needs a case
    /// here.
    /// </summary>
    public AudioClip GetFootstep(RaceType race, ArmorType armor, FighterAiType aiType, bool leftFoot)
    {
        switch (race.GetFootstep(armor, aiType))
        {
            default:
                throw new EnumValueException();

            case RaceFootstepType.HumanLight:
                return leftFoot ? FootstepLeftHumanLight : FootstepRightHumanLight;

            case RaceFootstepType.HumanHeavy:
                return leftFoot ? FootstepLeftHumanHeavy : FootstepRightHumanHeavy;

            case RaceFootstepType.Clicking:
                return leftFoot ? FootstepLeftClicking : FootstepRightClicking;

            case RaceFootstepType.Demon:
                return leftFoot ? FootstepLeftDemon : FootstepRightDemon;

            case RaceFootstepType.Golem:
                return leftFoot ? FootstepLeftGolem : FootstepRightGolem;

            case RaceFootstepType.Giant:
                return leftFoot ? FootstepLeftGiant : FootstepRightGiant;

            case RaceFootstepType.Massive:
                return leftFoot ? FootstepLeftMassive : FootstepRightMassive;

            case RaceFootstepType.Vampire:
                return leftFoot ? FootstepLeftVampire : FootstepRightVampire;

            case RaceFootstepType.Skeleton:
                return leftFoot ? FootstepLeftSkeleton : FootstepRightSkeleton;
        }
    }

    /// <summary>
    /// isFist takes priority over the category. Both crossbow categories share one set. Throwing
    /// and any other unlisted category return null, which the caller treats as no sound.
    /// </summary>
    public AudioClip GetAttackBegin(CharacterWeaponCategory category, bool isFist)
    {
        if (isFist) return AttackBeginFist.Random();

        switch (category)
        {
            case CharacterWeaponCategory.OneHandedMelee:
                return AttackBeginOneHandedMelee.Random();

            case CharacterWeaponCategory.TwoHandedMelee:
                return AttackBeginTwoHandedMelee.Random();

            case CharacterWeaponCategory.Polearm:
                return AttackBeginPolearm.Random();

            case CharacterWeaponCategory.Bow:
                return AttackBeginBow.Random();

            case CharacterWeaponCategory.Crossbow_1h:
            case CharacterWeaponCategory.Crossbow_2h:
                return AttackBeginCrossbow.Random();

            case CharacterWeaponCategory.Shield:
                return AttackBeginShield.Random();

            case CharacterWeaponCategory.OneHandedMagic:
                return AttackBeginOneHandedMagic.Random();


            case CharacterWeaponCategory.TwoHandedMagic:
                return AttackBeginTwoHandedMagic.Random();

            default:
                return null;
        }
    }

    /// <summary>
    /// Only ranged and magic categories have a connect sound, and melee returns null. Magic defers
    /// to the enchant, so a magic weapon whose enchant is not one of the six listed also yields
    /// null.
    /// </summary>
    public AudioClip GetAttackConnect(CharacterWeaponCategory category, EnchantType enchant)
    {
        switch (category)
        {
            case CharacterWeaponCategory.Bow:
                return AttackConnectBow.Random();

            case CharacterWeaponCategory.Crossbow_1h:
            case CharacterWeaponCategory.Crossbow_2h:
                return AttackConnectCrossbow.Random();

            case CharacterWeaponCategory.OneHandedMagic:
            case CharacterWeaponCategory.TwoHandedMagic:
                return GetAttackConnectMagic(enchant);

            case CharacterWeaponCategory.Throwing:
                return AttackConnectThrowing.Random();

            default:
                return null;
        }
    }

    /// <summary>
    /// Maps the six listed enchant types to their impact sets. Every other enchant returns null, so
    /// no magic impact sound plays.
    /// </summary>
    public AudioClip GetImpactMagic(EnchantType enchant)
    {
        switch (enchant)
        {
            case EnchantType.Poison:
                return OnImpactPoison.Random();

            case EnchantType.Disease:
                return OnImpactDisease.Random();

            case EnchantType.Holy:
                return OnImpactHoly.Random();

            case EnchantType.Fire:
                return OnImpactFire.Random();

            case EnchantType.Frost:
                return OnImpactFrost.Random();

            case EnchantType.Lightning:
                return OnImpactLightning.Random();

            default:
                return null;
        }
    }

    /// <summary>
    /// Same enchant mapping as GetImpactMagic, but it reads the attack-connect sets.
    /// </summary>
    public AudioClip GetAttackConnectMagic(EnchantType enchant)
    {
        switch (enchant)
        {
            case EnchantType.Poison:
                return OnAttackConnectPoison.Random();

            case EnchantType.Disease:
                return OnAttackConnectDisease.Random();

            case EnchantType.Holy:
                return OnAttackConnectHoly.Random();

            case EnchantType.Fire:
                return OnAttackConnectFire.Random();

            case EnchantType.Frost:
                return OnAttackConnectFrost.Random();

            case EnchantType.Lightning:
                return OnAttackConnectLightning.Random();

            default:
                return null;
        }
    }

    /// <summary>
    /// A critical hit raises the result one tier. For example, a thrusting one-handed melee weapon
    /// gives SlashLight, or SlashMedium on a critical. A non-thrusting two-handed weapon gives
    /// CrushMedium, or CrushHeavy on a critical. Ranged criticals use SlashHeavy, and shield
    /// criticals use CrushHeavy. Magic categories fall to default and return null.
    /// </summary>
    public AudioClip GetImpactWeapon(CharacterWeaponCategory category, CharacterWeaponThrust thrust, bool isFist, bool isCritical)
    {
        if (isFist) return OnImpactFist.Random();

        switch (category)
        {
            case CharacterWeaponCategory.Bow:
            case CharacterWeaponCategory.Crossbow_1h:
            case CharacterWeaponCategory.Crossbow_2h:
            case CharacterWeaponCategory.Throwing:
                return isCritical ? OnImpactSlashHeavy.Random() : OnImpactRanged.Random();

            case CharacterWeaponCategory.Shield:
                return isCritical ? OnImpactCrushHeavy.Random() : OnImpactShield.Random();

            case CharacterWeaponCategory.OneHandedMelee:
                if (thrust != CharacterWeaponThrust.Never)
                {
                    return isCritical ? OnImpactSlashMedium.Random() : OnImpactSlashLight.Random();
                }

                return isCritical ? OnImpactCrushMedium.Random() : OnImpactCrushLight.Random();

            case CharacterWeaponCategory.TwoHandedMelee:
            case CharacterWeaponCategory.Polearm:
                if (thrust != CharacterWeaponThrust.Never)
                {
                    return isCritical ? OnImpactSlashHeavy.Random() : OnImpactSlashMedium.Random();
                }

                return isCritical ? OnImpactCrushHeavy.Random() : OnImpactCrushMedium.Random();

            default:
                return null;
        }
    }

    /// <summary>
    /// Footsteps play at a quarter of game volume and have no local null check on the clip. A null
    /// clip is rejected later by CanPlayClip.
    /// </summary>
    public static void PlayFootstep(GameObject target, IPitFighter fighter, bool leftFoot)
    {
        // A static call made while no manager instance exists does nothing.
        if (Instance == null) return;

        // Slightly randomize the pitch so they don't sound so repetitive
        float pitch = 0.95f + RNG.R.NextFloat() * 0.1f;

        // Assume light footsteps for naked
        var armor = fighter.Armor == null ? ArmorType.Cloth : fighter.Armor.Type;

        // Fetch the right footstep
        AudioClip clip = Instance.GetFootstep(fighter.Race, armor, fighter.AiType, leftFoot);

        // Play the footstep
        Instance.Play3dSound(target, clip, pitch, 0, 0.25f);
    }

    /// <summary>
    /// isFist and the category are resolved by GetAttackBegin. A null result exits before any pitch
    /// is drawn.
    /// </summary>
    public static void PlayWeaponAttackBegin(GameObject target, CharacterWeaponCategory category, bool isFist)
    {
        if (Instance == null) return;

        AudioClip clip = Instance.GetAttackBegin(category, isFist);
        if (clip == null) return; // No sound

        // Slightly randomize the pitch so they don't sound so repetitive
        float pitch = 0.95f + RNG.R.NextFloat() * 0.1f;

        // Play the sound
        Instance.Play3dSound(target, clip, pitch, 0, 1);
    }

    /// <summary>
    /// Holy enchant clips keep a fixed pitch of 1. Every other connect sound gets the small random
    /// pitch spread.
    /// </summary>
    public static void PlayWeaponAttackConnect(GameObject target, CharacterWeaponCategory category, EnchantType enchant)
    {
        if (Instance == null) return;

        AudioClip clip = Instance.GetAttackConnect(category, enchant);
        if (clip == null) return; // No sound

        // Slightly randomize the pitch so they don't sound so repetitive
        float pitch = enchant == EnchantType.Holy ? 1f : (0.95f + RNG.R.NextFloat() * 0.1f);

        // Play the sound
        Instance.Play3dSound(target, clip, pitch, 0, 1);
    }

    /// <summary>
    /// Forwards to GetImpactWeapon and plays at full volume modifier, so the volume is the game
    /// volume times 1.
    /// </summary>
    public static void PlayWeaponImpact(GameObject target, CharacterWeaponCategory category, CharacterWeaponThrust thrust, bool isFist, bool isCritical)
    {
        if (Instance == null) return;

        AudioClip clip = Instance.GetImpactWeapon(category, thrust, isFist, isCritical);
        if (clip == null) return; // No sound

        // Slightly randomize the pitch so they don't sound so repetitive
        float pitch = 0.95f + RNG.R.NextFloat() * 0.1f;

        // Play the sound
        Instance.Play3dSound(target, clip, pitch, 0, 1);
    }

    /// <summary>
    /// Same Holy pitch rule as PlayWeaponAttackConnect, applied to enchant impacts.
    /// </summary>
    public static void PlayMagicImpact(GameObject target, EnchantType enchant)
    {
        if (Instance == null) return;

        AudioClip clip = Instance.GetImpactMagic(enchant);
        if (clip == null) return; // No sound

        // Slightly randomize the pitch so they don't sound so repetitive
        float pitch = enchant == EnchantType.Holy ? 1f : (0.95f + RNG.R.NextFloat() * 0.1f);

        // Play the sound
        Instance.Play3dSound(target, clip, pitch, 0, 1);
    }

    /// <summary>
    /// Plays at fixed pitch and full volume modifier, with no pitch variation.
    /// </summary>
    public static void PlayShadowstep(GameObject target)
    {
        if (Instance == null) return;

        AudioClip clip = Instance.OnRogueShadowstep.Random();
        if (clip == null) return; // No sound

        // Play the sound
        Instance.Play3dSound(target, clip, 1, 0, 1);
    }

    public static void PlayBlink(GameObject target)
    {
        if (Instance == null) return;

        AudioClip clip = Instance.OnMageBlink.Random();
        if (clip == null) return; // No sound

        // Play the sound
        Instance.Play3dSound(target, clip, 1, 0, 1);
    }

    /// <summary>
    /// Skeletons get their own set. The fire elemental, the voodoo doll races and clockwork share
    /// the golem set. Every other race uses the default set.
    /// </summary>
    private AudioClip GetCriticalDeath(RaceType race)
    {
        switch (race)
        {
            case RaceType.Skeleton:
                return CriticalDeathSkeleton.Random();

            case RaceType.ElementalFire:
            case RaceType.VoodooDoll:
            case RaceType.VoodooDollAhsoka:
            case RaceType.VoodooDollAnakin:
            case RaceType.VoodooDollC3PO:
            case RaceType.VoodooDollObiWan:
            case RaceType.VoodooDollRey:
            case RaceType.Clockwork:
                return CriticalDeathGolem.Random();

            default:
                return CriticalDeathDefault.Random();
        }
    }

    /// <summary>
    /// Unpacks the fighter into the primitive overload. Females are detected by SexType.Female, so
    /// any other sex value uses the male clips.
    /// </summary>
    public static void PlayOnAttackNormal(GameObject position, IPitFighter fighter)
    {
        PlayOnAttackNormal(position, fighter.Id, fighter.Voice, fighter.Sex == SexType.Female, fighter.Race);
    }

    /// <summary>
    /// If the race-specific set is missing or has no attack clips, the human set for the same voice
    /// and sex is used. In that case the set's own ModPitch is ignored and the pitch comes from
    /// voiceId alone. For example, voiceId 7 gives 7 % 3 = 1, so the pitch is 1.0 for a human-sized
    /// race and 0.81 for an Ogre. The volume modifier is always 1 + ModVolume of whichever set was
    /// used.
    /// </summary>
    public static void PlayOnAttackNormal(GameObject position, int fighterId, int voiceId, bool isFemale, RaceType race)
    {
        if (Instance == null) return;

        // Both branches below overwrite this value.
        var pitch = 0f;

        // Fetch all the clips for the voice & race combo
        var ac = Instance.FighterSounds.Get(voiceId, isFemale, race);

        // No clips for the specific race? Use the human clips
        if (ac == null || ac.OnAttackNormal.Length <= 0)
        {
            ac = Instance.FighterSounds.Get(voiceId, isFemale, RaceType.Human);

            // Large races using a human voice need a bigger pitch shift to sound correct
            pitch = IsLargeRace(race) ? GetLargeRacePitch(voiceId, 0) : GetVoicePitch(voiceId, 0);
        }
        else
        {
            pitch = GetVoicePitch(voiceId, ac.ModPitch);
        }

        // The anti-repeat check rerolls at most once, so the same clip can still come out twice.
        var clip = ac.OnAttackNormal.Random();

        // Try again at most 1 time to not play the same clip twice in a row
        if (ac.LastAttack == clip) clip = ac.OnAttackNormal.Random();
        // LastAttack is stored on the object returned by FighterSounds.Get, not on the fighter. It
        // is also shared with PlayOnAttackCritical, which writes the same field.
        ac.LastAttack = clip;

        Instance.Play3dSound(position, clip, pitch, 0, 1 + ac.ModVolume);
    }

    public static void PlayOnAttackCritical(GameObject position, IPitFighter fighter)
    {
        PlayOnAttackCritical(position, fighter.Id, fighter.Voice, fighter.Sex == SexType.Female, fighter.Race);
    }

    /// <summary>
    /// Same fallback and pitch rules as PlayOnAttackNormal, but the emptiness check and the clip
    /// pick use OnAttackCritical.
    /// </summary>
    public static void PlayOnAttackCritical(GameObject position, int fighterId, int voiceId, bool isFemale, RaceType race)
    {
        if (Instance == null) return;

        var pitch = 0f;

        // Fetch all the clips for the voice & race combo
        var ac = Instance.FighterSounds.Get(voiceId, isFemale, race);

        // No clips for the specific race? Use the human clips
        if (ac == null || ac.OnAttackCritical.Length <= 0)
        {
            ac = Instance.FighterSounds.Get(voiceId, isFemale, RaceType.Human);

            // Large races using a human voice need a bigger pitch shift to sound correct
            pitch = IsLargeRace(race) ? GetLargeRacePitch(voiceId, 0) : GetVoicePitch(voiceId, 0);
        }
        else
        {
            pitch = GetVoicePitch(voiceId, ac.ModPitch);
        }

        var clip = ac.OnAttackCritical.Random();

        // Try again at most 1 time to not play the same clip twice in a row
        if (ac.LastAttack == clip) clip = ac.OnAttackCritical.Random();
        ac.LastAttack = clip;

        Instance.Play3dSound(position, clip, pitch, 0, 1 + ac.ModVolume);
    }

    public static void PlayOnInjuredNormal(GameObject position, IPitFighter fighter)
    {
        PlayOnInjuredNormal(position, fighter.Id, fighter.Voice, fighter.Sex == SexType.Female, fighter.Race);
    }

    /// <summary>
    /// Same fallback and pitch rules, using OnInjuredNormal. LastInjured is shared with
    /// PlayOnInjuredCritical.
    /// </summary>
    public static void PlayOnInjuredNormal(GameObject position, int fighterId, int voiceId, bool isFemale, RaceType race)
    {
        if (Instance == null) return;

        var pitch = 0f;

        // Fetch all the clips for the voice & race combo
        var ac = Instance.FighterSounds.Get(voiceId, isFemale, race);

        // No clips for the specific race? Use the human clips
        if (ac == null || ac.OnInjuredNormal.Length <= 0)
        {
            ac = Instance.FighterSounds.Get(voiceId, isFemale, RaceType.Human);

            // Large races using a human voice need a bigger pitch shift to sound correct
            pitch = IsLargeRace(race) ? GetLargeRacePitch(voiceId, 0) : GetVoicePitch(voiceId, 0);
        }
        else
        {
            pitch = GetVoicePitch(voiceId, ac.ModPitch);
        }

        var clip = ac.OnInjuredNormal.Random();

        // Try again at most 1 time to not play the same clip twice in a row
        if (ac.LastInjured == clip) clip = ac.OnInjuredNormal.Random();
        ac.LastInjured = clip;

        Instance.Play3dSound(position, clip, pitch, 0, 1 + ac.ModVolume);
    }

    public static void PlayOnInjuredCritical(GameObject position, IPitFighter fighter)
    {
        PlayOnInjuredCritical(position, fighter.Id, fighter.Voice, fighter.Sex == SexType.Female, fighter.Race);
    }

    /// <summary>
    /// Critical variant of PlayOnInjuredNormal. It reads OnInjuredCritical but records the pick in
    /// the same LastInjured field.
    /// </summary>
    public static void PlayOnInjuredCritical(GameObject position, int fighterId, int voiceId, bool isFemale, RaceType race)
    {
        if (Instance == null) return;

        var pitch = 0f;

        // Fetch all the clips for the voice & race combo
        var ac = Instance.FighterSounds.Get(voiceId, isFemale, race);

        // No clips for the specific race? Use the human clips
        if (ac == null || ac.OnInjuredCritical.Length <= 0)
        {
            ac = Instance.FighterSounds.Get(voiceId, isFemale, RaceType.Human);

            // Large races using a human voice need a bigger pitch shift to sound correct
            pitch = IsLargeRace(race) ? GetLargeRacePitch(voiceId, 0) : GetVoicePitch(voiceId, 0);
        }
        else
        {
            pitch = GetVoicePitch(voiceId, ac.ModPitch);
        }

        var clip = ac.OnInjuredCritical.Random();

        // Try again at most 1 time to not play the same clip twice in a row
        if (ac.LastInjured == clip) clip = ac.OnInjuredCritical.Random();
        ac.LastInjured = clip;

        Instance.Play3dSound(position, clip, pitch, 0, 1 + ac.ModVolume);
    }

    public static void PlayOnDeath(GameObject position, IPitFighter fighter, bool isCritical)
    {
        PlayOnDeath(position, fighter.Id, fighter.Voice, fighter.Sex == SexType.Female, fighter.Race, isCritical);
    }

    /// <summary>
    /// The fallback still checks OnDeath even when isCritical is true, because the voice set
    /// supplies the pitch and volume in both cases.
    /// </summary>
    public static void PlayOnDeath(GameObject position, int fighterId, int voiceId, bool isFemale, RaceType race, bool isCritical)
    {
        if (Instance == null) return;

        var pitch = 0f;

        // Fetch all the clips for the voice & race combo
        var ac = Instance.FighterSounds.Get(voiceId, isFemale, race);

        // No clips for the specific race? Use the human clips
        if (ac == null || ac.OnDeath.Length <= 0)
        {
            ac = Instance.FighterSounds.Get(voiceId, isFemale, RaceType.Human);

            // Large races using a human voice need a bigger pitch shift to sound correct
            pitch = IsLargeRace(race) ? GetLargeRacePitch(voiceId, 0) : GetVoicePitch(voiceId, 0);
        }
        else
        {
            pitch = GetVoicePitch(voiceId, ac.ModPitch);
        }

        // A critical death takes its clip from the race-based sets in GetCriticalDeath instead of
        // the voice, yet the voice pitch and ModVolume still apply. LastDeath tracks both kinds.
        var clip = isCritical ? Instance.GetCriticalDeath(race) : ac.OnDeath.Random();

        // Try again at most 1 time to not play the same clip twice in a row
        if (ac.LastDeath == clip) clip = isCritical ? Instance.GetCriticalDeath(race) : ac.OnDeath.Random();
        ac.LastDeath = clip;

        Instance.Play3dSound(position, clip, pitch, 0, 1 + ac.ModVolume);
    }

    public static void PlayOnTaunt(GameObject position, IPitFighter fighter, float delay = 0f)
    {
        PlayOnTaunt(false, position, fighter.Id, fighter.Voice, fighter.Sex == SexType.Female, fighter.Race, delay);
    }

    /// <summary>
    /// Forces the first taunt clip through the shared overload.
    /// </summary>
    public static void ForceFirstTaunt(GameObject position, IPitFighter fighter, float delay = 0f)
    {
        PlayOnTaunt(true, position, fighter.Id, fighter.Voice, fighter.Sex == SexType.Female, fighter.Race, delay);
    }

    /// <summary>
    /// delay is passed on to Play3dSound, where any value below 0.1 plays immediately.
    /// </summary>
    public static void PlayOnTaunt(bool forceFirstClip, GameObject position, int fighterId, int voiceId, bool isFemale, RaceType race, float delay = 0f)
    {
        if (Instance == null) return;

        var pitch = 0f;

        // Fetch all the clips for the voice & race combo
        var ac = Instance.FighterSounds.Get(voiceId, isFemale, race);

        // No clips for the specific race? Use the human clips
        if (ac == null || ac.OnTaunt.Length <= 0)
        {
            ac = Instance.FighterSounds.Get(voiceId, isFemale, RaceType.Human);

            // Large races using a human voice need a bigger pitch shift to sound correct
            pitch = IsLargeRace(race) ? GetLargeRacePitch(voiceId, 0) : GetVoicePitch(voiceId, 0);
        }
        else
        {
            pitch = GetVoicePitch(voiceId, ac.ModPitch);
        }

        // The forced path below uses FirstOrDefault and does not update LastTaunt, so the next
        // random taunt may repeat it.
        AudioClip clip;

        // Deside what clip to play
        if (forceFirstClip == false)
        {
            // Random clip by default
            clip = ac.OnTaunt.Random();

            // Try again at most 1 time to not play the same clip twice in a row
            if (ac.LastTaunt == clip) clip = ac.OnTaunt.Random();
            ac.LastTaunt = clip;
        }
        else
        {
            // Used for the intro 'first gladiator' clip
            clip = ac.OnTaunt.FirstOrDefault();
        }

        Instance.Play3dSound(position, clip, pitch, delay, 1 + ac.ModVolume);
    }

    /// <summary>
    /// voiceId % 3 spreads voices over three pitch bands. For example, voice 5 gives 2, so the
    /// pitch is 0.92 + mod, and voice 3 gives 0, so it is 1.08 + mod. A negative voiceId yields a
    /// negative remainder in C# and lands in default.
    /// </summary>
    private static float GetVoicePitch(int voiceId, float mod)
    {
        switch (voiceId % 3)
        {
            default: return 1.08f + mod;
            case 1: return 1f + mod;
            case 2: return 0.92f + mod;
        }
    }

    /// <summary>
    /// Lower band of the same three-way split, used only for large races borrowing human clips.
    /// Voice 5 gives 0.77.
    /// </summary>
    private static float GetLargeRacePitch(int voiceId, float mod)
    {
        switch (voiceId % 3)
        {
            default: return 0.85f + mod;
            case 1: return 0.81f + mod;
            case 2: return 0.77f + mod;
        }
    }

    /// <summary>
    /// Consulted only on the human-fallback path, to choose GetLargeRacePitch instead of
    /// GetVoicePitch.
    /// </summary>
    private static bool IsLargeRace(RaceType race)
    {
        switch (race)
        {
            case RaceType.Ancient:
            case RaceType.Cyclops:
            case RaceType.ElementalFire:
            case RaceType.Giant:
            case RaceType.MakName:
            case RaceType.Necromancer:
            case RaceType.Ogre:
            case RaceType.InfernoDemon:
            case RaceType.Rahzan:
            case RaceType.Orc:
            case RaceType.Troll:
            case RaceType.VoodooDoll:
            case RaceType.VoodooDollAhsoka:
            case RaceType.VoodooDollAnakin:
            case RaceType.VoodooDollC3PO:
            case RaceType.VoodooDollObiWan:
            case RaceType.VoodooDollRey:
            case RaceType.Werewolf:
            case RaceType.ZamohKretin:
            case RaceType.Heliodrome:
            case RaceType.Golem:
            case RaceType.HaumeaLurker:
            case RaceType.GolemBlind:
                return true;

            default:
                return false;
        }
    }

    #region Internal

    /// <summary>
    /// Panel show/hide, equipment and money sounds respect loading, while button clicks and
    /// level-up pass ignoreLoading. Chat uses the separate chat volume and a pitch chosen per
    /// filter.
    /// </summary>
    protected override void OnManagerAwake()
    {
        MessageManager.Subscribe<UiButtonClickEventArgs>(this, OnButtonClickInternal);
        MessageManager.Subscribe<UiPanelShowEventArgs>(this, OnPanelShowInternal);
        MessageManager.Subscribe<UiPanelHideEventArgs>(this, OnPanelHideInternal);
        MessageManager.Subscribe<ShowFighterEquipmentChangeEventArgs>(this, o => PlayUiSound(ClipUiEquip, SbConfigManager.GetUiVolume(), false, 1f));
        MessageManager.Subscribe<ShowPlayerMoneyChangeEventArgs>(this, o => PlayUiSound(ClipUiGotSilvers, SbConfigManager.GetUiVolume(), false, 1f));
        MessageManager.Subscribe<DireChatEventArgs>(this, o => PlayUiSound(ClipUiChat, SbConfigManager.GetChatVolume(), false, GetChatPitch(o.Filter)));
        MessageManager.Subscribe<ShowFighterLevelEventArgs>(this, o => PlayUiSound(ClipUiLevelUp, SbConfigManager.GetUiVolume(), true, 1f));

        // Make sure no audio clips are assigned to pre-created sources (unity sometime does this).
        foreach (var x in UiSources) x.clip = null;
        foreach (var x in Sources3d) x.clip = null;
    }

    /// <summary>
    /// Respects loading, so the sound is suppressed during pending loads and mode changes.
    /// </summary>
    private void OnPanelShowInternal(UiPanelShowEventArgs e)
    {
        PlayUiSound(ClipUiSbPanelShow, SbConfigManager.GetUiVolume(), false);
    }

    private void OnPanelHideInternal(UiPanelHideEventArgs e)
    {
        PlayUiSound(ClipUiSbPanelHide, SbConfigManager.GetUiVolume(), false);
    }

    /// <summary>
    /// Passes ignoreLoading, so clicks are still heard while a load is pending.
    /// </summary>
    private void OnButtonClickInternal(UiButtonClickEventArgs e)
    {
        PlayUiSound(ClipUiButtonClick, SbConfigManager.GetUiVolume(), true);
    }

    /// <summary>
    /// The index wraps to 0 once it reaches Length. The array needs at least one clip, otherwise
    /// indexing element 0 throws. With three clips, successive calls return 1, 2, 0, 1.
    /// </summary>
    public AudioClip GetNextGotSomethingClip()
    {
        _gotSomethingIndex++;
        if (_gotSomethingIndex >= ClipsUiGotSomething.Length) _gotSomethingIndex = 0;
        return ClipsUiGotSomething[_gotSomethingIndex];
    }

    #endregion

    #region Instance API

    /// <summary>
    /// Round-robin over UiSources. With four sources the order is 1, 2, 3, 0, 1. An empty pool
    /// throws.
    /// </summary>
    private AudioSource GetNextUiSource()
    {
        _lastUiSourceIndex++;
        if (_lastUiSourceIndex >= UiSources.Length) _lastUiSourceIndex = 0;
        return UiSources[_lastUiSourceIndex];
    }

    /// <summary>
    /// Same rotation for 3D sources, on its own independent index.
    /// </summary>
    private AudioSource GetNext3dSource()
    {
        _last3dSourceIndex++;
        if (_last3dSourceIndex >= Sources3d.Length) _last3dSourceIndex = 0;
        return Sources3d[_last3dSourceIndex];
    }

    protected override void OnManagerStart()
    {
    }

    protected override void OnManagerDestroy()
    {
    }

    /// <summary>
    /// Runs each frame. While a load or mode change is pending it keeps resetting the master gate
    /// to now + 1.
    /// </summary>
    protected override void OnManagerUpdate()
    {
        // Pause audio during loads and state changes
        if (UiManager.IsLoadPending || UiManager.IsModeChangePending)
        {
            _nextAnySoundTime = Time.unscaledTime + 1;
        }
    }

    /// <summary>
    /// Plays through a UI source without positioning it. CanPlayClip runs first and, when it
    /// succeeds, also records the clip's cooldown.
    /// </summary>
    public void PlayUiSound(AudioClip clip, float volume, bool ignoreLoading, float pitch = 1)
    {
        if (CanPlayClip(clip, volume, ignoreLoading, pitch) == false) return;

        var source = GetNextUiSource();

        // Sometimes much much slower than the source must have broken somehow...?!
        try
        {
            source.pitch = pitch;
            source.volume = volume;
            source.clip = clip;

            source.Play();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// A null target skips everything, including the cooldown bookkeeping. Volume is game volume
    /// times volumeMod, so a footstep at game volume 0.8 plays at 0.2.
    /// </summary>
    public void Play3dSound(GameObject target, AudioClip clip, float pitch, float delay, float volumeMod = 1)
    {
        if (target == null) return;

        var volume = SbConfigManager.GetGameVolume() * volumeMod;

        if (CanPlayClip(clip, volume, false, pitch) == false) return;

        var source = GetNext3dSource();

        // Move the source to the target
        source.transform.position = target.transform.position;

        // Sometimes much much slower than the source must have broken somehow...?!
        try
        {
            source.pitch = pitch;
            source.volume = volume;
            source.clip = clip;

            // Delays below 0.1 seconds are treated as none.
            if (delay < 0.1f)
            {
                source.Play();
            }
            else
            {
                source.PlayDelayed(delay);
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// Checking has side effects: a true result reserves the clip for 0.1 seconds, so call it only
    /// right before playing. Volume and pitch must both exceed 0.01. For example, game volume 0.04
    /// times the footstep modifier 0.25 gives exactly 0.01, which is refused.
    /// </summary>
    private bool CanPlayClip(AudioClip clip, float volume, bool ignoreLoading, float pitch = 1)
    {
        if (clip == null) return false; // Silent Mode
        if (pitch <= 0.01f) return false; // Invalid pitch value
        if (volume <= 0.01f) return false; // Silent Mode

        // ignoreLoading skips the master delay and the pending-state checks, but not the per-clip
        // cooldown below.
        if (ignoreLoading == false)
        {
            if (Time.unscaledTime < _nextAnySoundTime) return false; // A 'master' delay all sounds must pass
            if (UiManager.IsLoadPending) return false;
            if (UiManager.IsModeChangePending) return false;
        }

        // Some sounds have special rules
        float clipNextCanPlayTime;
        if (_nextCanPlayTime.TryGetValue(clip, out clipNextCanPlayTime))
        {
            if (Time.unscaledTime < clipNextCanPlayTime) return false; // Clip must not be played too often
        }

        // Level-up, defeat and victory share one cooldown, so playing any of them blocks all three
        // for 0.1 seconds. It also defers got-something sounds by 3 seconds.
        if (clip == ClipUiLevelUp || clip == ClipUiDefeat || clip == ClipUiVictory)
        {
            _nextCanPlayTime[ClipUiLevelUp] = Time.unscaledTime + 0.1f;
            _nextCanPlayTime[ClipUiDefeat] = Time.unscaledTime + 0.1f;
            _nextCanPlayTime[ClipUiVictory] = Time.unscaledTime + 0.1f;
            _nextGotSomethingTime = Time.time + 3;
        }
        else
        {
            // Prevent playing the same sound spam (it can only be played once per 0.1 seconds)
            _nextCanPlayTime[clip] = Time.unscaledTime + 0.1f;
        }

        return true; // OK!
    }

    #endregion

    #region Static Shortcuts

    /// <summary>
    /// The static shortcuts pass null event args, which the internal handlers never read.
    /// </summary>
    public static void OnButtonClick()
    {
        if (Instance != null) Instance.OnButtonClickInternal(null);
    }

    public static void OnPanelShow()
    {
        if (Instance != null) Instance.OnPanelShowInternal(null);
    }

    public static void OnPanelHide()
    {
        if (Instance != null) Instance.OnPanelHideInternal(null);
    }

    /// <summary>
    /// Victory and defeat ignore loading and are not positioned.
    /// </summary>
    public static void OnBattleWon()
    {
        if (Instance != null) Instance.PlayUiSound(Instance.ClipUiVictory, SbConfigManager.GetUiVolume(), true);
    }

    public static void OnBattleLost()
    {
        if (Instance != null) Instance.PlayUiSound(Instance.ClipUiDefeat, SbConfigManager.GetUiVolume(), true);
    }

    /// <summary>
    /// Throttled to one sound per 3 seconds of scaled time. The throttle is set before the clip is
    /// tried, so a refused play still uses up the window.
    /// </summary>
    public static void OnGotSomething()
    {
        if (Instance == null) return;

        if (Time.time < _nextGotSomethingTime) return;
        _nextGotSomethingTime = Time.time + 3;

        // Get next random-ish sounds
        var clip = Instance.GetNextGotSomethingClip();

        Instance.PlayUiSound(clip, SbConfigManager.GetUiVolume(), true);
    }

    /// <summary>
    /// Filters not listed return 0, which CanPlayClip refuses as an invalid pitch, so chat on those
    /// filters plays no sound.
    /// </summary>
    private static float GetChatPitch(ChatFilterType filter)
    {
        switch (filter)
        {
            default: return 0f;
            case ChatFilterType.Server: return 0.2f;
            case ChatFilterType.Battle: return 0.9f;
            case ChatFilterType.World: return 1f;
            case ChatFilterType.Map: return 0.6f;
            case ChatFilterType.Guild: return 1.1f;
            case ChatFilterType.Private: return 0.95f;
            case ChatFilterType.Team: return 0.8f;
            case ChatFilterType.Market: return 0.5f;
        }
    }

    #endregion
}

/*
 * Serializable sound set for a fighter, holding inspector-clamped volume and pitch modifiers and
 * clip arrays per event. The Last auto-properties hold the clip last used per event, and Unity
 * does not serialize them.
 */
using NUtility.Shared;
using System;
using ThePit.Logic;
using UnityEngine;

[Serializable]
public class FighterAudioClips {

    [Range(-1.0f, 1.0f)]
    public float ModVolume;
    [Range(-0.4f, 0.4f)]
    public float ModPitch;

    public AudioClip[] OnAttackNormal;
    public AudioClip[] OnAttackCritical;
    public AudioClip[] OnInjuredNormal;
    public AudioClip[] OnInjuredCritical;
    public AudioClip[] OnDeath;
    public AudioClip[] OnTaunt;

    public AudioClip LastAttack { get; set; }
    public AudioClip LastInjured { get; set; }
    public AudioClip LastDeath { get; set; }
    public AudioClip LastTaunt { get; set; }
}

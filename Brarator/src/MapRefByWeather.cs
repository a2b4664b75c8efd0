/*
 * Picks a per-weather audio clip for a map, and falls back to NormalClip when the clip for cold,
 * wet or battle weather is not assigned.
 */
using System;
using NUtility.Shared;
using ThePit.Logic.Battles;
using UnityEngine;

[Serializable]
public class MapRefByWeather
{
    public AudioClip NormalClip;
    public AudioClip ColdClip;
    public AudioClip WetClip;
    public AudioClip BattleClip;

    public AudioClip GetClip(MapWeather weather)
    {
        switch (weather)
        {
            case MapWeather.Normal:
                return NormalClip;
            case MapWeather.Cold:
                return ColdClip != null ? ColdClip : NormalClip;
            case MapWeather.Wet:
                return WetClip != null ? WetClip : NormalClip;
            case MapWeather.Battle:
                return BattleClip != null ? BattleClip : NormalClip;
            default:
                // Any weather value without a case here throws, rather than returning a clip.
                throw new EnumValueException();
        }
    }
}

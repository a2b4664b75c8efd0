/*
 * Drives background music and ambient sound with two endless coroutines that poll the game state
 * about every tenth of a second. Each channel owns a pair of AudioSources, and a flag records
 * which one of the pair is active. To change clips, the new clip goes on the standby source and
 * the two are cross-faded, then the flag swaps. Music picks a mode from the connection and battle
 * state and rotates through playlists. Ambient picks a clip from the current map and weather.
 * Awake must reset the sources before Start launches the loops.
 */
using System;
using System.Collections;
using UnityEngine;

using ThePit.Logic;
using ThePit.Logic.Battles;
using System.Linq;
using Brarator.Unity;

public class DireMusicManager : SbManager<DireMusicManager> {
    /// <summary>
    /// This is the throttle after a clip change, or after a failed ambient lookup. A loop does not
    /// look at the clip again until this many seconds have passed.
    /// </summary>
    const float WAIT_SECONDS_AFTER_CHANGE = 3.0f;

    public MapRefContainer Ambient = new MapRefContainer();
    public AudioSource AudioMusicA, AudioMusicB, AudioAmbientA, AudioAmbientB;
    public AudioClip AudioClipTutorial;
    public AudioClip AudioClipMotd;
    public AudioClip AudioClipBattleLost;
    /// <summary>
    /// This is the length of the window that OnBattleLost opens. While it lasts, being out of
    /// battle selects the BattleLost mode instead of Dungeon.
    /// </summary>
    public float BattleLostDurationSeconds;
    public AudioClip[] AudioClipDungeon, AudioClipBossBattle, AudioClipBattleLoops;
    /// <summary>
    /// Null is the default before anything is assigned, and the getters treat it like A. The
    /// setters only ever store A or B.
    /// </summary>
    AudioSourceFlag _activeMusicSource;
    AudioSourceFlag _activeAmbientSource;
    /// <summary>
    /// The three counters are incremented after each use and taken modulo the array length, so they
    /// cycle through in order. For example, with 3 dungeon clips, counter values 0, 1, 2, 3 give
    /// clips 0, 1, 2, 0.
    /// </summary>
    int _dungeonSongIndex, _battleLoopSongIndex, _bossSongIndex;
    /// <summary>
    /// This is static so the static OnBattleLost and GetCurrentSongMode can share it. It is
    /// compared against Time.time.
    /// </summary>
    static float BattleLostEndTime;

    /// <summary>
    /// The getter returns B only when the flag is B, so Null gives A. The setter maps null or
    /// AudioMusicA to A and any other source to B.
    /// </summary>
    AudioSource ActiveMusicSource {
        get { return _activeMusicSource == AudioSourceFlag.B ? AudioMusicB : AudioMusicA; }
        set { this._activeMusicSource = value == null || value == this.AudioMusicA ? AudioSourceFlag.A : AudioSourceFlag.B; }
    }
    /// <summary>
    /// This always returns the opposite of ActiveMusicSource under the same flag rules. That is why
    /// StartClipPlayback can read it after a fade to get the source that just faded in.
    /// </summary>
    AudioSource StandbyMusicSource {
        get { return _activeMusicSource == AudioSourceFlag.A || _activeMusicSource == AudioSourceFlag.Null ? AudioMusicB : AudioMusicA; }
    }
    AudioSource ActiveAmbientSource {
        get { return _activeAmbientSource == AudioSourceFlag.A || _activeAmbientSource == AudioSourceFlag.Null ? AudioAmbientA : AudioAmbientB; }
        set { this._activeAmbientSource = value == null || value == this.AudioAmbientA ? AudioSourceFlag.A : AudioSourceFlag.B; }
    }
    AudioSource StandbyAmbientSource {
        get { return _activeAmbientSource == AudioSourceFlag.A || _activeAmbientSource == AudioSourceFlag.Null ? AudioAmbientB : AudioAmbientA; }
    }

    enum AudioSourceFlag { Null, A, B }
    enum DireSongMode {
        NULL, Dungeon, BattleLoop, BossBattle, Tutorial, Motd, BattleLost
    }
    enum AudioSourceType {
        Music, Ambient
    }

    /// <summary>
    /// Setting the music source to null leaves the flag at A. The ambient flag stays Null, which
    /// the getters also read as A. Resetting all four sources stops, clears, and disables them, so
    /// nothing plays until a loop picks a clip.
    /// </summary>
    protected override void OnManagerAwake() {
        this.ActiveMusicSource = null;
        ResetAudioSource(this.AudioMusicA);
        ResetAudioSource(this.AudioMusicB);
        ResetAudioSource(this.AudioAmbientA);
        ResetAudioSource(this.AudioAmbientB);
    }
    /// <summary>
    /// Both coroutines run on this component for its whole lifetime.
    /// </summary>
    protected override void OnManagerStart() {
        this.StartCoroutine(this.DoMusicLoop());
        this.StartCoroutine(this.DoAmbientLoop());
    }
    protected override void OnManagerDestroy() { }
    protected override void OnManagerUpdate() { }

    /// <summary>
    /// Each pass first waits while the UI is loading or changing mode, then waits 0.1 s. If the
    /// volume is effectively zero or there is no map or weather, the source is silenced at once
    /// when muted or idle; otherwise it fades out over 4 s. If the app is paused or there is no
    /// client, the source is muted. Otherwise the volume is reapplied and, once the throttle has
    /// passed, a different clip is cross-faded in.
    /// </summary>
    private IEnumerator DoAmbientLoop() {
        float nextTestTime = float.MinValue;
        AudioClip lastClip = null;
        while (true) {

            while (UiManager.IsLoadPending || UiManager.IsModeChangePending) {
                yield return new WaitForSeconds(1.0f);
            }
            yield return new WaitForSeconds(0.1f);

            AudioSource activeSource = this.ActiveAmbientSource;
            if (activeSource == null) {
                continue;
            }

            MapType map;
            MapWeather weather;
            GetCurrentAmbient(out map, out weather);

            var volume = SbConfigManager.GetAmbientVolume();
            if (volume <= 0.01f || map == MapType.NULL || weather == MapWeather.NULL) {
                // Clearing lastClip means the same clip is started again when ambient sound comes
                // back, instead of being skipped as unchanged.
                lastClip = null;
                if (volume <= 0.01f || !IsPlaying(activeSource)) {
                    ResetAudioSource(activeSource);
                }
                else {
                    // Fading to null only lowers the active source over 4 s and then resets it; no
                    // other source is started.
                    yield return ClipCrossFade_Coroutine(activeSource, null, 0.0f, 4.0f);
                }
            }
            else {
                if (ClientManager.Instance == null || ClientManager.Instance.IsAppPaused) {
                    activeSource.volume = 0.0f;
                    // Continuing here skips the throttle and clip check. Once the pause ends, the
                    // next pass restores the volume.
                    continue;
                }

                // The volume is applied on every pass, so changes to the volume setting take
                // effect within about 0.1 s.
                activeSource.volume = volume;
                if (Time.time < nextTestTime) {
                    continue;
                }
                // A null clip is logged and skipped, and the lookup is tried again after the wait
                // window.
                var newClip = Ambient.Get(map).GetClip(weather);
                if (newClip == null) {
                    Debug.LogError("Could not find ambient clip for " + map + " / " + weather);
                    nextTestTime = Time.time + WAIT_SECONDS_AFTER_CHANGE;
                    continue;
                }
                // The clip is restarted only when it differs from the last one or when the source
                // stopped.
                if (newClip == lastClip && IsPlaying(activeSource)) {
                    continue;
                }
                lastClip = newClip;
                // Yielding the nested coroutine makes this loop wait until the fade and the source
                // swap have finished.
                yield return this.StartClipPlayback(newClip, AudioSourceType.Ambient, volume);
                // By this point StartClipPlayback has flipped the flag, so this sets looping on
                // the source that now holds the new clip.
                this.ActiveAmbientSource.loop = true;
                nextTestTime = Time.time + WAIT_SECONDS_AFTER_CHANGE;
            }
        }
    }
    /// <summary>
    /// Three modes advance their rotating playlist counters, the other three return one fixed clip
    /// each, and NULL returns null.
    /// </summary>
    private AudioClip GetNextSongClip(DireSongMode mode) {
        switch (mode) {
            case DireSongMode.Dungeon:
                return AudioClipDungeon[this._dungeonSongIndex++ % this.AudioClipDungeon.Length];
            case DireSongMode.BossBattle:
                return AudioClipBossBattle[this._bossSongIndex++ % this.AudioClipBossBattle.Length];
            case DireSongMode.BattleLoop:
                return AudioClipBattleLoops[this._battleLoopSongIndex++ % this.AudioClipBattleLoops.Length];
            case DireSongMode.Tutorial:
                return this.AudioClipTutorial;
            case DireSongMode.Motd:
                return this.AudioClipMotd;
            case DireSongMode.BattleLost:
                return this.AudioClipBattleLost;
            default:
                return null;
        }
    }
    /// <summary>
    /// Follows the same pass structure as the ambient loop, but it tracks the song mode instead of
    /// the clip. That way a non-looping track that ends is followed by the next track in the same
    /// mode.
    /// </summary>
    private IEnumerator DoMusicLoop() {
        float nextTestTime = float.MinValue;
        DireSongMode lastMode = DireSongMode.NULL;
        while (true) {

            while (UiManager.IsLoadPending || UiManager.IsModeChangePending) {
                yield return new WaitForSeconds(1.0f);
            }
            yield return new WaitForSeconds(0.1f);

            AudioSource activeSource = this.ActiveMusicSource;
            if (activeSource == null) {
                continue;
            }

            var mode = GetCurrentSongMode();
            var loops = GetDoesMusicLoop(mode);
            // The loop flag follows the current mode on every pass. A source that was just swapped
            // in gets its flag on the next pass.
            if (ActiveMusicSource.loop != loops) {
                ActiveMusicSource.loop = loops;
            }

            var volume = SbConfigManager.GetMusicVolume();
            if (volume <= 0.01f || mode == DireSongMode.NULL) {
                lastMode = DireSongMode.NULL;
                if (volume <= 0.01f || !IsPlaying(activeSource)) {
                    ResetAudioSource(activeSource);
                }
                else {
                    yield return ClipCrossFade_Coroutine(activeSource, null, 0.0f, 4.0f);
                }
            }
            else {
                if (ClientManager.Instance == null || ClientManager.Instance.IsAppPaused) {
                    activeSource.volume = 0.0f;
                    continue;
                }

                activeSource.volume = volume;
                if (Time.time < nextTestTime) {
                    continue;
                }
                // For example, in Dungeon mode a track that ends makes IsPlaying false. The mode
                // is unchanged, so the next dungeon clip in rotation is started.
                if (lastMode == mode && IsPlaying(activeSource)) {
                    continue;
                }
                // lastMode is set before the null check. If no clip exists, the next pass sees the
                // same mode with nothing playing and tries again.
                lastMode = mode;
                var clip = GetNextSongClip(mode);
                if (clip == null) {
                    continue;
                }
                yield return this.StartClipPlayback(clip, AudioSourceType.Music, volume);
                nextTestTime = Time.time + WAIT_SECONDS_AFTER_CHANGE;
            }
        }
    }
    /// <summary>
    /// First waits for the end of the frame, then picks the music or ambient pair. If the active
    /// source already holds this clip, it is only restarted when stopped and no swap happens.
    /// Otherwise the clip goes on the standby source and the pair cross-fades to targetVolume over
    /// 4 s. Only then is the flag flipped so the standby source becomes active.
    /// </summary>
    private IEnumerator StartClipPlayback(AudioClip newClip, AudioSourceType sourceType, float targetVolume) {
        if (newClip == null) {
            throw new ArgumentNullException("newClip");
        }
        Debug.Log(SbUnityLogger.LogFormat("DireMusicManager.StartClipPlayback", "Start playback for clip [" + newClip.name + "]"));
        yield return new WaitForEndOfFrame();
        {
            AudioSource activeSource, standbySource;
            if (sourceType == AudioSourceType.Music) {
                activeSource = this.ActiveMusicSource;
                standbySource = this.StandbyMusicSource;
            }
            else {
                activeSource = this.ActiveAmbientSource;
                standbySource = this.StandbyAmbientSource;
            }

            // A clip that is set but stopped is restarted on the active source.
            if (null != activeSource.clip && newClip == activeSource.clip) {
                if (IsPlaying(activeSource)) {
                    Debug.Log(SbUnityLogger.LogFormat("DireMusicManager.StartClipPlayback", "Music clip [" + newClip.name + "] is already playing"));
                }
                else {
                    Debug.Log(SbUnityLogger.LogFormat("DireMusicManager.StartClipPlayback", "Music clip [" + newClip.name + "] is set, but is not playing"));
                    activeSource.enabled = true;
                    activeSource.Play();
                }
                // Leaving here skips the flag flip at the end, so the active source stays the
                // same.
                yield break;
            }
            Debug.Log(SbUnityLogger.LogFormat("DireMusicManager.StartClipPlayback", "Starting music clip playback [" + newClip.name + "]; current active source is [" + activeSource + "]"));
            standbySource.clip = newClip;
            yield return ClipCrossFade_Coroutine(activeSource, standbySource, targetVolume, 4.0f);
        }
        // The flag has not changed yet, so the standby getter still names the source that just
        // faded in. Assigning it makes that source the active one.
        if (sourceType == AudioSourceType.Music) {
            this.ActiveMusicSource = this.StandbyMusicSource;
        }
        else {
            this.ActiveAmbientSource = this.StandbyAmbientSource;
        }
    }
    /// <summary>
    /// Dungeon and BossBattle tracks do not loop, so when one ends the music loop moves on to the
    /// next track in rotation.
    /// </summary>
    static bool GetDoesMusicLoop(DireSongMode mode) {
        switch (mode) {
            case DireSongMode.BattleLoop:
            case DireSongMode.Tutorial:
            case DireSongMode.Motd:
            case DireSongMode.BattleLost:
                return true;

            default:
                return false;
        }
    }

    /// <summary>
    /// The window is extended only after the previous one has expired. For example, with a duration
    /// of 30, a call at t=100 sets the end to 130, a call at 110 changes nothing, and a call at 140
    /// sets it to 170.
    /// </summary>
    public static void OnBattleLost() {
        if (DireMusicManager.Instance == null) {
            return;
        }
        if (Time.time >= BattleLostEndTime) {
            BattleLostEndTime = Time.time + DireMusicManager.Instance.BattleLostDurationSeconds;
        }
    }

    /// <summary>
    /// The battle's map and weather are used first. Otherwise the selected squad's node is used,
    /// and with no squad or node both values are NULL, which the ambient loop treats as silence.
    /// </summary>
    static void GetCurrentAmbient(out MapType map, out MapWeather weather) {
        var battle = ClientManager.Battle;
        if (battle != null) {
            map = battle.Map.Type;
            weather = battle.Map.Weather;
        }
        else {
            var squad = ClientManager.SelectedSquad;
            var node = squad == null ? null : squad.Node;
            map = (node == null) ? MapType.NULL : node.Map;
            weather = (node == null) ? MapWeather.NULL : node.Weather;
        }
    }
    /// <summary>
    /// The checks run in priority order: not connected gives Motd, then no battle gives BattleLost
    /// inside the window or Dungeon after it. After that, a tutorial battle gives Tutorial, and any
    /// other battle gives boss or regular battle music.
    /// </summary>
    static DireSongMode GetCurrentSongMode() {
        var client = ClientManager.Client;
        if (client == null || !client.IsConnected) {
            return DireSongMode.Motd;
        }
        var battle = client.MyBattle;
        if (battle == null) {
            return Time.time < BattleLostEndTime ? DireSongMode.BattleLost : DireSongMode.Dungeon;
        }
        if (battle.IsTutorial) {
            return DireSongMode.Tutorial;
        }
        // Boss music plays if any fighter's AI type is Leader or higher in enum order.
        return battle.Fighters.Values.Any(o => o.AiType >= FighterAiType.Leader) ?
            DireSongMode.BossBattle :
            DireSongMode.BattleLoop;
    }
    /// <summary>
    /// This is stricter than AudioSource.isPlaying. It is false with no clip, with a clip of 0.01 s
    /// or shorter, or when the playback position has reached the clip's length.
    /// </summary>
    static bool IsPlaying(AudioSource source) {
        if (source.clip == null) {
            return false;
        }
        if (!source.isPlaying) {
            return false;
        }
        if (source.clip.length <= 0.01f) {
            return false;
        }
        if (source.time >= source.clip.length) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Fades linearly over duration seconds of unscaled time, so changes to Time.timeScale do not
    /// stretch it. For example, if from starts at 0.8, to starts at 0, the target is 0.6 and the
    /// duration is 4, then after 1 s from is at 0.6 and to is at 0.15. The loop ends just before
    /// reaching full progress, and then from is reset.
    /// </summary>
    static IEnumerator ClipCrossFade_Coroutine(AudioSource from, AudioSource to, float targetVolume, float duration) {
        float startTime = Time.unscaledTime;
        float fromStartVol = 1.0f;
        float toStartVol = 0.0f;

        if (null != to && null != to.clip && !to.isPlaying) {
            to.enabled = true;
            to.Play();
            toStartVol = to.volume;
        }
        if (null != from && null != from.clip) {
            fromStartVol = from.volume;
        }

        Debug.Log(SbUnityLogger.LogFormat("DireMusicManager.ClipCrossFade_Coroutine", "Starting cross-fade from [" + ((null != from && null != from.clip) ? from.clip.name : "null") + "] to [" + ((null != to && null != to.clip) ? to.clip.name : "null") + "]"));

        while (Time.unscaledTime - startTime < duration) {
            float elapsed = (Time.unscaledTime - startTime) / duration;

            if (null != from && null != from.clip) {
                from.volume = Mathf.Lerp(fromStartVol, 0.0f, elapsed);
            }
            if (null != to && null != to.clip) {
                to.volume = Mathf.Lerp(toStartVol, targetVolume, elapsed);
            }

            yield return null;
        }
        if (null != from) {
            ResetAudioSource(from);
        }
    }

    /// <summary>
    /// A failure from Stop is logged so that the volume, clip and enabled state are still cleared.
    /// Afterwards IsPlaying is false for this source.
    /// </summary>
    static void ResetAudioSource(AudioSource source) {
        try {
            source.Stop();
        }
        catch (Exception e) {
            Debug.LogError(e);
        }
        source.volume = 0.0f;
        source.clip = null;
        source.enabled = false;
    }
}

/*
 * Every tenth frame, sets the attached AudioSource's volume to the configured volume for AudioType
 * multiplied by VolumePercent, e.g. 0.8 × 0.5 gives 0.4.
 */
using UnityEngine;
using NUtility.Shared;

namespace Brarator.Unity {
    [RequireComponent(typeof(AudioSource))]
    public class SbAudioSource : SbBehaviour {
        public SbAudioVolumeType AudioType;

        [Range(0f, 1f)]
        public float        VolumePercent = 1f;

        private AudioSource    _mySource;

        private void Awake() {
            _mySource = GetComponent<AudioSource>();
        }

        private void Update() {
            if ( Time.frameCount%10 != 0 )
                return;
            if ( _mySource == null || !_mySource.enabled || _mySource.clip == null )
                return;
            var targetVolume = SbConfigManager.GetVolume(AudioType) * VolumePercent;
            // Below 0.01 the source is stopped and muted rather than left playing at an inaudible
            // level.
            if ( targetVolume < 0.01f ) {
                if ( _mySource.isPlaying )
                    _mySource.Stop();
                if ( _mySource.volume > 0 )
                    _mySource.volume = 0;
            }
            else if ( !_mySource.volume.NearEquals(targetVolume) )
                _mySource.volume = targetVolume;
        }
    }
}

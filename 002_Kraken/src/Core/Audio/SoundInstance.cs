namespace Kraken.Core.Audio
{
    /// <summary>
    /// Holds one playing sound's state in a channel slot; the fade fields are changed by SetFade
    /// and FadeTo in AudioSubSystem.
    /// </summary>
    public class SoundInstance : Object
    {
        public AudioManager.FadeState CurrentFadeState;
        public float ActiveVolume, FadeRate, TargetVolume, Pitch;
        public SoundObject SoundObj;
        public string SoundRefName;

        public SoundInstance(AudioManager.FadeState fs, float fadeRate, SoundObject obj, float targetVol, string refName, float pitch = 1.0f)
        {
            CurrentFadeState = fs;
            FadeRate = fadeRate;
            SoundObj = obj;
            // Active and target volume both start at the given volume, so there is no fade until
            // one is set.
            ActiveVolume = targetVol;
            TargetVolume = targetVol;
            SoundRefName = refName;
            Pitch = pitch;
        }

        public override void Dispose() 
        {
            _Disposed = true;
            // The SoundObject is shared with the audio database, which owns it, so the instance
            // only lets go of it.
            SoundObj = null;
        }

        public void Stop()
        {
            // Stops every channel playing this sound name, not only this instance.
            AudioManager.StopAudio(SoundRefName);
        }
    }
}

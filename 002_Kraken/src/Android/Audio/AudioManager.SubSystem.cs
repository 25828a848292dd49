/*
 * Implements the core audio operations on top of per-channel AudioPlayer objects. PlayAudio looks
 * the sound up in _AudioDb, starts a player and records a SoundInstance in _ActiveSounds under the
 * channel the player was given. The per-channel calls reach players through Player, which
 * tolerates bad channel numbers. UpdateVolForAllSoundSources walks _ActiveSounds on each tick to
 * step fades and drop finished sounds. _LockingObject guards _AudioDb and _ActiveSounds,
 * _AudioChannels guards the player map, and the update takes them in that order.
 */
using System;
using Kraken.Core.Audio;
using static Kraken.Core.Audio.AudioService;

namespace Kraken.Android.Audio
{
    /// <summary>
    /// Core's AudioSubSystem over the channel players: a named sound plays on a player, and its
    /// SoundInstance tracks fades for that channel.
    /// </summary>
    public partial class AudioManager
    {
        protected override Type GetSoundObjectType()
        {
            return typeof(AudioData);
        }

        internal override string GetDebugData()
        {
            return ((IAudioManagerInternal)this).GetDebugData();
        }

        /// <summary>
        /// Any channel outside 0 to ChannelMax - 1, such as -1, yields null, so the callers below
        /// do nothing or return 0 or false instead of failing. A stored entry that is not an
        /// AudioPlayer also gives null.
        /// </summary>
        private AudioPlayer Player(int channel)
        {
            lock (_AudioChannels)
            {
                return channel >= 0 && channel < (int)Channels.ChannelMax ? _AudioChannels[(Channels)channel] as AudioPlayer : null;
            }
        }

        public override SoundInstance PlayAudio(string name, int channel = -1, float volume = 1.0f, float pitch = 1.0f, bool looping = false)
        {
            AudioData data;
            lock (_LockingObject)
            {
                data = (AudioData)_AudioDb[name];
            }

            // A negative channel is passed on as ChannelMax, and the channel actually used is read
            // back afterwards. The timeout is at least 0.01 seconds, so a sound of zero length
            // still gets one.
            var player = (AudioPlayer)CreateAudioPlayer(data, false, channel < 0 ? Channels.ChannelMax : (Channels)channel, null, Math.Max(data.Duration, 0.01f), true);
            player.Pitch = pitch;
            player.Looping = looping;
            player.Play();
            player.Volume = volume;

            var instance = new SoundInstance(Core.Audio.AudioManager.FadeState.NO_FADE, 0, data, volume, name, pitch);
            int assigned = (int)((IAudioPlayerInternal)player).AssignedChannel;
            lock (_LockingObject)
            {
                // An assigned channel outside 0 to NUM_CHANNELS - 1 leaves the instance untracked.
                // It is still returned, but fades set on it never reach the player.
                if (assigned >= 0 && assigned < NUM_CHANNELS)
                {
                    _ActiveSounds[assigned] = instance;
                }
            }
            return instance;
        }

        public override float GetSoundVolume(int channel)
        {
            return Player(channel)?.Volume ?? 0f;
        }

        public override void StopAudio(int channel)
        {
            Player(channel)?.Stop();
        }

        public override void PauseAudio(int channel)
        {
            Player(channel)?.Pause();
        }

        public override void ResumeAudio(int channel)
        {
            Player(channel)?.Resume();
        }

        public override bool IsAudioPlaying(int channel)
        {
            var player = Player(channel);
            return player != null && player.Playing && !player.Paused;
        }

        public override void SetSoundVolume(int channel, float vol)
        {
            var player = Player(channel);
            if (player != null)
            {
                player.Volume = vol;
            }
        }

        public override float GetAudioLength(string name)
        {
            lock (_LockingObject)
            {
                return ((AudioData)_AudioDb[name]).Duration;
            }
        }

        /// <summary>
        /// Moves each fading sound's volume toward its target: FadeRate is the fade's length in
        /// seconds. A channel whose player has finished drops its instance.
        /// </summary>
        internal override void UpdateVolForAllSoundSources(TimeSpan timeElapsed)
        {
            lock (_LockingObject)
            {
                for (int i = 0; i < NUM_CHANNELS; i++)
                {
                    var sound = _ActiveSounds[i];
                    if (sound == null)
                    {
                        continue;
                    }

                    var player = Player(i);
                    // A player that is gone or no longer playing clears the slot, so a later fade
                    // on that instance has no effect.
                    if (player == null || !player.Playing)
                    {
                        _ActiveSounds[i] = null;
                        continue;
                    }

                    if (sound.FadeRate == 0 || sound.ActiveVolume == sound.TargetVolume)
                    {
                        continue;
                    }

                    // The volume moves by 1 / |FadeRate| per second. With FadeRate 2 and a 0.016 s
                    // frame the step is 0.008, so going from 0 to 1 takes 2 s, and Min/Max stop it
                    // exactly at the target.
                    float step = (float)timeElapsed.TotalSeconds / Math.Abs(sound.FadeRate);
                    sound.ActiveVolume = sound.ActiveVolume < sound.TargetVolume
                        ? Math.Min(sound.TargetVolume, sound.ActiveVolume + step)
                        : Math.Max(sound.TargetVolume, sound.ActiveVolume - step);
                    player.Volume = sound.ActiveVolume;
                }
            }
        }
    }
}

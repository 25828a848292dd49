using System;
using System.Runtime.CompilerServices;
using Kraken.Core.ErrorManagement;
using Kraken.Core.GameLogic;
using Environment = System.Environment;

namespace Kraken.Core.Audio
{
    /// <summary>
    /// Holds the volume states for fading audio objects
    /// </summary>
    public static class AudioManager
    {
        // Holds an instance of the system that handles audio
        private static AudioSubSystem _AudioSubSystem;

        /// <summary>
        /// Called by the system
        /// </summary>
        internal static void StaticInit()
        {
            // The subsystem type comes from SystemTypes.AudioHandler and is created only once;
            // Init runs on every call, including repeat calls.
            if (_AudioSubSystem == null)
            {
                _AudioSubSystem = (AudioSubSystem) Activator.CreateInstance(SystemTypes.AudioHandler);
            }
            _AudioSubSystem.Init();
        }

        /// <summary>
        /// Called by the system to dispose of the Data
        /// </summary>
        internal static void StaticDispose()
        {
            _AudioSubSystem?.Dispose();
            _AudioSubSystem = null;
        }

        /// <summary>
        /// Loads and Registers an Audio file into the system
        /// </summary>
        /// <param name="name">the name you wish to load the file as</param>
        /// <param name="fileLocation">the full directory of the file</param>
        public static void RegisterAudioFile(string name, string fileLocation)
        {
            _AudioSubSystem.RegisterAudioFile(name, fileLocation);
        }

        /// <summary>
        /// Not gated by IsEnabled and works on static state, so it answers before StaticInit.
        /// </summary>
        public static bool IsLoadingSounds()
        {
            return AudioSubSystem.IsLoadingSounds();
        }

        /// <summary>
        /// Returns true if this sound has been fully registered and loaded
        /// </summary>
        /// <param name="name">The name to find</param>
        public static bool IsAudioFileRegistered(string name)
        {
            return _AudioSubSystem.IsAudioFileRegistered(name);
        }

        /// <summary>
        /// plays an audio file that has already been loaded
        /// </summary>
        /// <param name="name">file to use</param>
        /// <param name="channel">the channel to use (if not specified use first available)</param>
        /// <param name="volume">the volume to set (1.0f and above)</param>
        /// <param name="pitch">the pitch to set (1.0f and above)</param>
        /// <param name="looping">Whether or not it is an infinite looping sound</param>
        /// <returns>Returns the Sound Instance just in case we need it ever again</returns>
        public static SoundInstance PlayAudio(string name, int channel = -1, float volume = 1f, float pitch = 1f, bool looping = false)
        {
            // Returns null while disabled or still loading, so callers must handle a null
            // instance.
            if (!IsEnabled())
                return null;
            if (Settings.Audio.DebugLogVerbose)
                Logger.LogDebug($"Playing Sound {name}");
            // The loading list holds the registered names, so this matches a sound still loading.
            if (AudioSubSystem.IsLoadingSound(name))
                return null;
            return _AudioSubSystem.PlayAudio(name, channel, volume, pitch, looping);
        }

        /// <summary>
        /// Sets the fading state of an sound channel
        /// </summary>
        /// <param name="name">The name of the sound bank</param>
        /// <param name="fade">How are we going to fade</param>
        /// <param name="fadeDuration">The duration of the fade</param>
        public static void SetFade(string name, FadeState fade, TimeSpan fadeDuration)
        {
            if (!IsEnabled())
                return;
            if (Settings.Audio.DebugLogVerbose)
                Logger.LogDebug($"Setting fade on {name}");
            _AudioSubSystem.SetFade(name, fade, fadeDuration);
        }

        /// <summary>
        /// Sets the fading state of an audio channel
        /// </summary>
        /// <param name="name">the name of the sound bank</param>
        /// <param name="target">The target volume to end at</param>
        /// <param name="fadeDuration">How long is the fade</param>
        public static void FadeTo(string name, float target, TimeSpan fadeDuration)
        {
            if (!IsEnabled())
                return;
            if(Settings.Audio.DebugLogVerbose)
                Logger.LogDebug($"Fading {name} to volume of {target}f");
            _AudioSubSystem.FadeTo(name, target, fadeDuration);
        }

        /// <summary>
        /// Returns the length in seconds of an Audio File
        /// </summary>
        /// <param name="name">the name of the audio file to check</param>
        public static float GetAudioLength(string name)
        {
            return _AudioSubSystem.GetAudioLength(name);
        }

        /// <summary>
        /// Gets a sound channel's current volume
        /// </summary>
        /// <param name="channel">The channel to get</param>
        public static float GetSoundVolume(int channel)
        {
            if (!IsEnabled())
                return 0f;
            return _AudioSubSystem.GetSoundVolume(channel);
        }

        /// <summary>
        /// Gets the individual volume of a sound
        /// </summary>
        /// <param name="name">the sound to effect</param>
        public static float GetSoundVolume(string name)
        {
            if (!IsEnabled())
                return 0f;
            return _AudioSubSystem.GetSoundVolume(name);
        }

        /// <summary>
        /// Sets a sounds volume based on the channel
        /// </summary>
        /// <param name="channel">Sound's channel ID</param>
        /// <param name="vol">the volume</param>
        public static void SetSoundVolume(int channel, float vol)
        {
            if (!IsEnabled())
                return;
            _AudioSubSystem.SetSoundVolume(channel, vol);
        }

        /// <summary>
        /// Sets an individual Volume on a sound
        /// </summary>
        /// <param name="name">the sound to effect</param>
        /// <param name="vol">the new volume</param>
        public static void SetSoundVolume(string name, float vol)
        {
            if (!IsEnabled())
                return;
            _AudioSubSystem.SetSoundVolume(name, vol);
        }

        /// <summary>
        /// Is an audio channel active?
        /// </summary>
        /// <param name="channel">the channel to check</param>
        public static bool IsAudioPlaying(int channel)
        {
            if (!IsEnabled())
                return false;
            return _AudioSubSystem.IsAudioPlaying(channel);
        }

        /// <summary>
        /// Is an Audio File active?
        /// </summary>
        /// <param name="name">the named file to check</param>
        public static bool IsAudioPlaying(string name)
        {
            if (!IsEnabled())
                return false;
            return _AudioSubSystem.IsAudioPlaying(name);
        }

        /// <summary>
        /// Stops a particular channel playing audio
        /// </summary>
        /// <param name="channel">The channel to stop</param>
        public static void StopAudio(int channel)
        {
            if (!IsEnabled())
                return;
            _AudioSubSystem.StopAudio(channel);
        }

        /// <summary>
        /// Stops a named sound from playing
        /// </summary>
        /// <param name="name">the file to stop playing</param>
        public static void StopAudio(string name)
        {
            if (!IsEnabled())
                return;
            if (Settings.Audio.DebugLogVerbose)
                Logger.LogDebug($"Stopping Sound {name}");
            _AudioSubSystem.StopAudio(name);
        }

        /// <summary>
        /// Pauses a channel from playing
        /// </summary>
        /// <param name="channel">The channel to pause</param>
        public static void PauseAudio(int channel)
        {
            if (!IsEnabled())
                return;
            _AudioSubSystem.PauseAudio(channel);
        }

        /// <summary>
        /// Stop a named Audio File
        /// </summary>
        /// <param name="name">the file to pause playing</param>
        public static void PauseAudio(string name)
        {
            if (!IsEnabled())
                return;
            if (Settings.Audio.DebugLogVerbose)
                Logger.LogDebug($"Pausing Sound {name}");
            _AudioSubSystem.PauseAudio(name);
        }

        /// <summary>
        /// Pauses ALL sound making it currently active until it is restarted
        /// </summary>
        public static void PauseAllAudio()
        {
            if (!IsEnabled())
                return;
            if (Settings.Audio.DebugLogVerbose)
                Logger.LogDebug("Pausing all sounds");
            _AudioSubSystem.PauseAllAudio();
        }

        /// <summary>
        /// Resumes an audio channel
        /// </summary>
        /// <param name="channel">the channel to resume</param>
        public static void ResumeAudio(int channel)
        {
            if (!IsEnabled())
                return;
            _AudioSubSystem.ResumeAudio(channel);
        }

        /// <summary>
        /// Resumes a named audio file
        /// </summary>
        /// <param name="name">the file to resume</param>
        public static void ResumeAudio(string name)
        {
            if (!IsEnabled())
                return;
            if (Settings.Audio.DebugLogVerbose)
                Logger.LogDebug($"Resuming Sound {name}");
            _AudioSubSystem.ResumeAudio(name);
        }

        /// <summary>
        /// Resumes ALL sounds that are currently active but paused
        /// </summary>
        public static void ResumeAllAudio()
        {
            if (!IsEnabled())
                return;
            if (Settings.Audio.DebugLogVerbose)
                Logger.LogDebug("Resuming all sounds");
            _AudioSubSystem.ResumeAllAudio();
        }

        /// <summary>
        /// Forces all sound sources to run through a volume change
        /// </summary>
        /// <param name="timeElapsed">the amount of time elapsed since the last call</param>
        internal static void UpdateVolForAllSoundSources(TimeSpan timeElapsed)
        { 
            if (!IsEnabled())
                return;
            _AudioSubSystem.UpdateVolForAllSoundSources(timeElapsed);
        }

        /// <summary>
        /// Runs the update volume for all sound sources
        /// </summary>
        /// <param name="timeElapsed">The amount of time elapsed</param>
        internal static void Update(TimeSpan timeElapsed)
        {
            // Not gated by IsEnabled, unlike UpdateVolForAllSoundSources, so the subsystem keeps
            // updating while audio is disabled.
            _AudioSubSystem.Update(timeElapsed);
        }

        /// <summary>
        /// Sets the Master Volume
        /// </summary>
        /// <param name="vol">the newvolume</param>
        public static void SetMasterVolume(float vol)
        {
            if (!IsEnabled())
                return;
            _AudioSubSystem.SetMasterVolume(vol);
        }

        /// <summary>
        /// Will dump the audio debug data
        /// </summary>
        /// <returns>Audio information</returns>
        public static string GetDebugData()
        {
            if (IsEnabled())
                return _AudioSubSystem.GetDebugData();
            return "Audio System Disabled";
        }

        /// <summary>
        /// Checks if the system is enabled
        /// </summary>
        public static bool IsEnabled()
        {
            // Audio turns itself off at engine speed multipliers of 5x or more; almost every
            // playback call returns early in that case.
            return GameCore.GetInstance().EngineSpeedMultiplier < 5.0f;
        }

        // ReSharper disable once InconsistentNaming
        /// <summary>
        /// Possible volume fade states
        /// </summary>
        public enum FadeState
        {
            /// <summary>
            /// No fade we play the volume stright up
            /// </summary>
            NO_FADE = 0,
            
            /// <summary>
            /// Fading in, so more audible
            /// </summary>
            FADING_IN,

            /// <summary>
            /// Fading out so less audible
            /// </summary>
            FADING_OUT,

            /// <summary>
            /// To check the number of fade states
            /// </summary>
            // ReSharper disable once InconsistentNaming
            NUM_FADE_STATES
        }
    }
}

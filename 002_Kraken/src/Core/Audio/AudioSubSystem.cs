using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Kraken.Core.ErrorManagement;
using Kraken.Core.Sys;

namespace Kraken.Core.Audio
{
    /// <summary>
    /// A Class that allows us to extend the sound system
    /// </summary>
    public abstract class AudioSubSystem : Object
    {
        /// <summary>
        /// The maximum sound files (channels) we can play
        /// </summary>
        public const int NUM_CHANNELS = 16;

        // Holds a copy of the audio database
        protected static readonly Dictionary<string, SoundObject> _AudioDb = new Dictionary<string, SoundObject>();

        // List holding all the channels we can use
        protected static int[] _SourceIDs = new int[NUM_CHANNELS];

        // Holds an array of currently active sounds
        protected static readonly SoundInstance[] _ActiveSounds = new SoundInstance[NUM_CHANNELS];

        // used to hold the current master volume so we can revert sounds back to it after fading
        protected static float _MasterVolume = 1.0f;

        // Used for locting this semi-static system
        protected static readonly object _LockingObject = new object();

        // A list of what sounds are currently loading
        protected static List<string> _LoadingSounds = new List<string>();

        // Used to keep track of the AL 
        protected bool _AlCreated;

        /// <summary>
        /// DEFAULT CONSTRUCTOR
        /// This should only be able to be created by it's children, not by anything else!
        /// </summary>
        protected AudioSubSystem()
        {
        }

        /// <summary>
        /// Starts the Audio System comoponent
        /// </summary>
        internal abstract void Init();

        /// <summary>
        /// Returns the Debug information so we can print it on screen
        /// </summary>
        /// <returns>a string containing debug information to print</returns>
        internal abstract string GetDebugData();

        /// <summary>
        /// Sets the overall volume for the sound system
        /// </summary>
        /// <param name="vol">the volume level</param>
        public abstract void SetMasterVolume(float vol);

        /// <summary>
        /// Runs any updates that need doing behind the scenes
        /// </summary>
        /// <param name="timeElapsed">the amount of time since the system was last updated</param>
        internal abstract void Update(TimeSpan timeElapsed);
        
        /// <summary>
        /// Forces all sound sources to be updated by the sound highway.
        /// </summary>
        internal abstract void UpdateVolForAllSoundSources(TimeSpan timeElapsed);

        /// <summary>
        /// Plays a sound file
        /// </summary>
        /// <param name="name">the name of the sound file to be played</param>
        /// <param name="channel">the channel to play the file on, -1 to play in the first avaiable channel</param>
        /// <param name="volume">the volume multiplier for this sound</param>
        /// <returns></returns>
        public abstract SoundInstance PlayAudio(string name, int channel = -1, float volume = 1.0f, float pitch = 1.0f, bool looping = false);

        /// <summary>
        /// Returns the volume of a given sound channel
        /// </summary>
        /// <param name="channel">The channel to check</param>
        public abstract float GetSoundVolume(int channel);

        /// <summary>
        /// Stops a sound channel from playing
        /// </summary>
        /// <param name="channel">the channel to be stopped</param>
        public abstract void StopAudio(int channel);

        /// <summary>
        /// Pauses a sound channel
        /// </summary>
        /// <param name="channel">The channel to pause</param>
        public abstract void PauseAudio(int channel);

        /// <summary>
        /// Resumes an audio channel
        /// </summary>
        /// <param name="channel">The Channel to resume</param>
        public abstract void ResumeAudio(int channel);

        /// <summary>
        /// Checks to see if a channel is active or not
        /// </summary>
        /// <param name="channel">the channel we wish to check</param>
        /// <returns></returns>
        public abstract bool IsAudioPlaying(int channel);

        /// <summary>
        /// changes the volume of a given sound channel
        /// </summary>
        /// <param name="channel">Channel to change the volume on</param>
        /// <param name="vol">the volume multiplier to use</param>
        public abstract void SetSoundVolume(int channel, float vol);

        /// <summary>
        /// Is an audio file currently playing
        /// </summary>
        /// <param name="name">the name of the file to check for</param>
        /// <returns></returns>
        public virtual bool IsAudioPlaying(string name)
        {
            // An unregistered name throws KeyNotFoundException from the dictionary lookup; the
            // same applies to every name-based method below.
            lock (_LockingObject)
            {
                var p = _AudioDb[name];
                for (var i = 0; i < NUM_CHANNELS; ++i)
                {
                    // A sound only counts as playing if it is in a slot and the channel also
                    // reports that it is playing.
                    if (_ActiveSounds[i] != null && p == _ActiveSounds[i].SoundObj && IsAudioPlaying(i))
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Changes the volume of a particular sound file
        /// </summary>
        /// <param name="name">the file to change</param>
        /// <param name="vol">the new volume</param>
        public virtual void SetSoundVolume(string name, float vol)
        {
            lock (_LockingObject)
            {
                var p = _AudioDb[name];
                for (var i = 0; i < NUM_CHANNELS; ++i)
                {
                    if (_ActiveSounds[i] != null && p == _ActiveSounds[i].SoundObj)
                        SetSoundVolume(i, vol);
                }
            }
        }

        /// <summary>
        /// Pauses all audio that is currently playing
        /// </summary>
        public virtual void PauseAllAudio()
        {
            lock (_LockingObject)
            {
                for (var i = 0; i < NUM_CHANNELS; ++i)
                {
                    if (_ActiveSounds[i] != null)
                        PauseAudio(i);
                }
            }
        }

        /// <summary>
        /// Stops a particular sound file from playing
        /// </summary>
        /// <param name="name">the file to stop</param>
        public virtual void PauseAudio(string name)
        {
            lock (_LockingObject)
            {
                var p = _AudioDb[name];
                for (var i = 0; i < NUM_CHANNELS; ++i)
                {
                    if (_ActiveSounds[i] != null && _ActiveSounds[i].SoundObj == p)
                        PauseAudio(i);
                }
            }
        }

        /// <summary>
        /// resumes all the audio that is currently playing
        /// </summary>
        public virtual void ResumeAllAudio()
        {
            lock (_LockingObject)
            {
                for (var i = 0; i < NUM_CHANNELS; ++i)
                {
                    if (_ActiveSounds[i] != null)
                        ResumeAudio(i);
                }
            }
        }

        /// <summary>
        /// Resumes a particular named sound file if it's currently active
        /// </summary>
        /// <param name="name">the file to stop</param>
        public virtual void ResumeAudio(string name)
        {
            lock (_LockingObject)
            {
                var p = _AudioDb[name];
                for (var i = 0; i < NUM_CHANNELS; ++i)
                {
                    if (_ActiveSounds[i] != null && _ActiveSounds[i].SoundObj == p)
                        ResumeAudio(i);
                }
            }
        }

        /// <summary>
        /// Halts any audio that is currently playing
        /// </summary>
        public virtual void StopAudio(string name)
        {
            lock (_LockingObject)
            {
                var p = _AudioDb[name];
                for (var i = 0; i < NUM_CHANNELS; ++i)
                {
                    if (_ActiveSounds[i] != null && _ActiveSounds[i].SoundObj == p)
                        StopAudio(i);
                }
            }
        }

        /// <summary>
        /// Gets the volume of a particular audio file currently playing
        /// </summary>
        public virtual float GetSoundVolume(string name)
        {
            // Returns the volume of the first channel playing this sound, or 0 when none is.
            var vol = 0.0f;
            lock (_LockingObject)
            {
                var p = _AudioDb[name];
                for (var i = 0; i < NUM_CHANNELS; ++i)
                {
                    if (_ActiveSounds[i] == null || _ActiveSounds[i].SoundObj != p)
                        continue;
                    vol = GetSoundVolume(i);
                    break;
                }
            }
            return vol;
        }

        /// <summary>
        /// Sets the fade state of an audio channel
        /// </summary>
        /// <param name="name">The name of the sound</param>
        /// <param name="fade">the state we are to be in</param>
        /// <param name="fadeDuration">how quickly we fade</param>
        public virtual void SetFade(string name, AudioManager.FadeState fade, TimeSpan fadeDuration)
        {
            lock (_LockingObject)
            {
                //Setter a fade state
                var p = _AudioDb[name];
                for (var i = 0; i < _ActiveSounds.Length; ++i)
                {
                    if (_ActiveSounds[i] == null || p != _ActiveSounds[i].SoundObj)
                        continue;
                    //Change fade state to new one
                    _ActiveSounds[i].CurrentFadeState = fade;
                    // A zero duration applies the current active volume at once and sets no
                    // target, so no fade follows.
                    if (fadeDuration.Ticks == 0)
                    {
                        SetSoundVolume(i, _ActiveSounds[i].ActiveVolume);
                        continue;
                    }
                    //Fade Finishes in fadeDuration
                    if (fade == AudioManager.FadeState.FADING_IN)
                    {
                        //We need to fade it to a target volume of 1.0
                        _ActiveSounds[i].FadeRate = (float)fadeDuration.TotalSeconds; //How quickly the fade takes
                        _ActiveSounds[i].ActiveVolume = _ActiveSounds[i].ActiveVolume;
                        _ActiveSounds[i].TargetVolume = 1f;
                    }
                    else
                    {
                        //We need to fade it to a target volume of 0.0
                        _ActiveSounds[i].FadeRate = -(float)fadeDuration.TotalSeconds; //How quickly the fade takes
                        _ActiveSounds[i].ActiveVolume = _ActiveSounds[i].ActiveVolume;
                        _ActiveSounds[i].TargetVolume = 0f;
                    }
                }
            }
        }

        /// <summary>
        /// Sets a fade from the current active volume to the one specified in fadeDuration
        /// </summary>
        /// <param name="name">The sound to fade</param>
        /// <param name="target">The target volume</param>
        /// <param name="fadeDuration">The time duration of the fade</param>
        public virtual void FadeTo(string name, float target, TimeSpan fadeDuration)
        {
            lock (_LockingObject)
            {
                var p = _AudioDb[name];
                for (var i = 0; i < _ActiveSounds.Length; ++i)
                {
                    if (_ActiveSounds[i] == null || p != _ActiveSounds[i].SoundObj)
                        continue;
                    // Direction is judged against the active volume; an
                    // equal target counts as fading in.
                    _ActiveSounds[i].CurrentFadeState = target < _ActiveSounds[i].ActiveVolume
                        ? AudioManager.FadeState.FADING_OUT
                        : AudioManager.FadeState.FADING_IN;

                    //Fade Finishes in fadeDuration
                    if (fadeDuration.Ticks == 0)
                    {
                        _ActiveSounds[i].ActiveVolume = _ActiveSounds[i].TargetVolume = target;
                        SetSoundVolume(i, target);
                        continue;
                    }
                    float fadeRate = (float)fadeDuration.TotalSeconds;

                    if (_ActiveSounds[i].CurrentFadeState == AudioManager.FadeState.FADING_OUT)
                    {
                        fadeRate = -fadeRate;
                    }

                    _ActiveSounds[i].FadeRate = fadeRate; //How quickly the fade takes
                    _ActiveSounds[i].TargetVolume = target;
                }
            }
        }

        /// <summary>
        /// Returns the Audio Length in seconds
        /// </summary>
        /// <param name="name">the name of the audio file to check</param>
        /// <returns>the length of the audio file in seconds</returns>
        public abstract float GetAudioLength(string name);

        /// <summary>
        /// Registers and Loads a file into the sound system
        /// </summary>
        /// <param name="name">the name to load it as</param>
        /// <param name="fileLocation">the full directory of the file</param>
        public virtual void RegisterAudioFile(string name, string fileLocation)
        {
            // The name is marked as loading before the task starts, so IsLoadingSounds is
            // already true when this returns.
            lock (_LoadingSounds) _LoadingSounds.Add(name);
            Task.Run(() =>
            {
                try
                {
                    SoundObject obj = (SoundObject) Activator.CreateInstance(GetSoundObjectType(), new object[] {fileLocation});
                    lock (_LockingObject)
                    {
                        // Dictionary.Add throws on a duplicate name; the name is still
                        // removed from the loading list below.
                        _AudioDb.Add(name, obj);
                    }
                }
                finally
                {
                    lock (_LoadingSounds)
                    {
                        _LoadingSounds.Remove(name);
                    }
                }
            });
        }

        /// <summary>
        /// Checks that an audio bank has been registered
        /// </summary>
        public virtual bool IsAudioFileRegistered(string name)
        {
            // True only after the background load has finished and added the sound.
            lock (_LockingObject) return _AudioDb.ContainsKey(name);
        }

        /// <summary>
        /// Gets if any sounds are still loading
        /// </summary>
        internal static bool IsLoadingSounds()
        {
            bool isLoading;
            lock (_LoadingSounds)
            {
                isLoading = _LoadingSounds.Count > 0;
            }
            return isLoading;
        }

        internal static bool IsLoadingSound(string name)
        {
            bool val;
            lock (_LoadingSounds)
            {
                val = _LoadingSounds.Contains(name);
            }
            return val;
        }

        protected abstract Type GetSoundObjectType();
    }
}

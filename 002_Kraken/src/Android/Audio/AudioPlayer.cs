/*
 * Drives one OpenAL source for an AudioData clip. Play registers the player with AudioService,
 * which assigns a channel, and the source ID is looked up from that channel on every call. If the
 * clip's data is still loading, playback is deferred until Update sees LoadComplete. Update,
 * called through IAudioPlayerInternal, polls the source state, advances fades and pushes gain,
 * pitch and looping to OpenAL only when _UpdateRequired is set. Stop stops the source, detaches
 * its buffers, unregisters the player and can dispose it.
 */
using Kraken.Core.Assets;
using Kraken.Core.Audio;
using Kraken.Core.ErrorManagement;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using System;
using OpenTK.Audio.OpenAL;

namespace Kraken.Android.Audio
{
    internal partial class AudioPlayer : Core.Object, IAudioPlayerInternal
    {
        #region Properties
        public AudioData Data { get; set; }

        public bool DisposeOnComplete { get; set; }

        public AudioService.Channels Channel { get; internal set; }

        AudioService.Channels IAudioPlayerInternal.AssignedChannel { get; set; }

        /// <summary>
        /// The setter applies the new volume at once through UpdateSound, which does nothing until
        /// registered. It also clears the fade target, but it does not end an active fade, so the
        /// next Update can overwrite _Volume.
        /// </summary>
        public float Volume
        {
            get => _Volume;
            set
            {
                _Volume = value;
                _TargetVol = value;
                _UpdateRequired = true;
                UpdateSound();
            }
        }

        /// <summary>
        /// Setting true calls Stop, which sets _IsComplete true again; setting false only clears
        /// the flag.
        /// </summary>
        public bool Complete
        {
            get => _IsComplete;
            set
            {
                _IsComplete = value;
                if (value)
                {
                    Stop();
                }
            }
        }

        /// <summary>
        /// Looping and Pitch only mark the player dirty; OpenAL sees the change on the next Update
        /// or UpdateSound.
        /// </summary>
        public bool Looping
        {
            get => _Looping;
            set
            {
                
                _Looping = value;
                _UpdateRequired = true;
            }
        }

        public float Pitch
        {

            get => _Pitch;
            set
            {
                _Pitch = value;
                _UpdateRequired = true;
            }
        }

        public bool Playing { get; private set; }

        public bool Paused { get; private set; }

        public Core.Audio.AudioService.Category Category { get; set; }

        #endregion

        #region Private/Protected variables
        private readonly Action _OnComplete;
        private readonly TimeSpan _TimeoutSpan;
        private TimeSpan _FadeDuration, _FadeElapsedTime;
        private bool _Fading, _IsComplete;
        protected bool _Looping;
        private bool _Registered;
        private float _StartVol, _TargetVol;
        private TimedCallback _TimeoutCallback;
        protected bool _UpdateRequired;
        private bool _PendingLoad;
        protected float _Pitch;
        private float _Volume;
        #endregion
        /// <summary>
        /// Calling Play while Playing does nothing; if registration fails, the failure is logged
        /// with the clip's file path and no state changes.
        /// </summary>
        public void Play()
        {
            if (Playing)
            {
                return;
            }


            //Register with the audio sources
            if((AudioService.Instance as IAudioManagerInternal).RegisterAudioPlayer(this))
            {
                // Any earlier timer is cancelled so it cannot fire for this play; looping sounds
                // get no timer, so _OnComplete never fires for them.
                _TimeoutCallback?.CancelTimer();
                _TimeoutCallback = null;
                if (!Looping)
                {
                    _TimeoutCallback = new TimedCallback(_TimeoutSpan,
                    () =>
                    {
                        _OnComplete?.Invoke();
                    });
                }
                _Registered = true;
                _IsComplete = false;
                int sourceId = (AudioService.Instance as IAudioManagerInternal).GetSourceID((this as IAudioPlayerInternal).AssignedChannel);
                // On this path the player stays registered but Playing stays false.
                if(sourceId == -1)
                {
                    Logger.Log(Logger.LogType.ERROR, "No Channel to play Audio");
                    return;
                }


                // Playing is set true even while the load is pending, so Stop and Pause treat a
                // deferred sound as playing.
                _PendingLoad = !Data.LoadComplete;
                if (!_PendingLoad)
                {
                    StartPlay(sourceId);
                }

                Playing = true;
            }
            else
            {
                Logger.Log(Logger.LogType.ERROR, "Failed to Register Audio Player: " + Data.FilePath);
            }
        }

        /// <summary>
        /// Queues every buffer of the clip on the source, starts it, then applies the current gain,
        /// pitch and looping.
        /// </summary>
        private void StartPlay(int sourceId)
        {
            AL.SourceQueueBuffers(sourceId, Data.BufferIds.Length, Data.BufferIds);
            AL.SourcePlay(sourceId);
            UpdateSound();
        }

        /// <summary>
        /// Playing is cleared first, so a second Stop call, including one from Complete or Update,
        /// returns at once.
        /// </summary>
        public void Stop()
        {
            if (!Playing)
            {
                return;
            }

            Playing = false;
            _Fading = false;
            _TimeoutCallback?.CancelTimer();
            _TimeoutCallback = null;

            //Get information about the source that is about to be stopped
            lock (AudioService.LockingObject) //Not sure what threads this will be called on, so use locking object, probably not necessary though
            {
                int sourceId = (AudioService.Instance as IAudioManagerInternal).GetSourceID((this as IAudioPlayerInternal).AssignedChannel);
                if (sourceId == -1)
                {
                    Logger.Log(Logger.LogType.ERROR, "Trying to Stop a sound that is not in an audio channel");
                    return;
                }

                AL.SourceStop(sourceId);

                //Unbind the Buffer from Source if has Buffer Assigned
                AL.GetSource(sourceId, ALGetSourcei.BuffersQueued, out int numBuffersQueued);
                if (numBuffersQueued > 0)
                {
                    // Binding buffer 0 detaches the queued buffers from the source, so the source
                    // can take new buffers.
                    AL.BindBufferToSource(sourceId, 0); //Unbind the buffer from the source
                }
            }

            //Unregister with the audio channel
            if (_Registered)
            {
                _Registered = false;
                (AudioService.Instance as IAudioManagerInternal).UnregisterAudioPlayer(this, false);
            }

            _IsComplete = true;

            // When DisposeOnComplete is set, the player is disposed as soon as it stops.
            if (DisposeOnComplete)
            {
                Dispose();
            }
        }

        public void Pause()
        {
            if (!Playing)
            {
                return; //Cant pause if the sound isnt playing
            }

            int sourceId = (AudioService.Instance as IAudioManagerInternal).GetSourceID((this as IAudioPlayerInternal).AssignedChannel);
            if (sourceId == -1)
            {
                Logger.Log(Logger.LogType.ERROR, "Trying to Pause sound that is not in an audio channel");
                return;
            }

            Paused = true;
            AL.SourcePause(sourceId);
        }

        /// <summary>
        /// Runs when paused or when not Playing; it restarts the source but never sets Playing.
        /// </summary>
        public void Resume()
        {
            if (Playing && !Paused)
            {
                return; //Sound is already playing
            }

            int sourceId = (AudioService.Instance as IAudioManagerInternal).GetSourceID((this as IAudioPlayerInternal).AssignedChannel);
            if (sourceId == -1)
            {
                Logger.Log(Logger.LogType.ERROR, "Trying to Pause sound that is not in an audio channel");
                return;
            }

            Paused = false;
            AL.SourcePlay(sourceId); //Calling this when it is already playing wont do anything
        }

        void IAudioPlayerInternal.Update(TimeSpan timeSinceLastUpdate)
        {
            // The source ID is fetched before the pending check because a deferred start needs it
            // once the data has loaded.
            int sourceId = (AudioService.Instance as IAudioManagerInternal).GetSourceID((this as IAudioPlayerInternal).AssignedChannel);
            if (_PendingLoad)
            {
                if (Data.LoadComplete)
                {
                    _PendingLoad = false;
                    StartPlay(sourceId);
                }

                return; //Cant do much when we are waiting
            }

            if (!Playing)
            {
                return;
            }

            if (sourceId == -1)
            {
                Logger.Log(Logger.LogType.ERROR, "Trying to Pause sound that is not in an audio channel");
                return;
            }

            ALSourceState state = AL.GetSourceState(sourceId);
            // A non-looping source that has played to its end reports Stopped, and that ends this
            // player through Stop.
            if (state == ALSourceState.Stopped)
            {
                Stop();
            }

            if (_Fading)
            {
                _FadeElapsedTime += timeSinceLastUpdate;

                float delta = _TargetVol - _StartVol;
                // The ratio is clamped to 1 so the step where elapsed time passes the duration
                // does not overshoot. Example: start 1.0, target 0.0, duration 2 s, elapsed 0.5 s
                // gives 0.25, so volume is 0.75.
                float fadeTime = Math.Min((float)_FadeElapsedTime.TotalSeconds / (float)_FadeDuration.TotalSeconds, 1);

                _Volume = _StartVol + (delta * fadeTime);
                _UpdateRequired = true;

                if (_FadeElapsedTime >= _FadeDuration)
                {
                    _Volume = _TargetVol;

                    // A fade that ends below 0.001 stops the player, so fading to zero also ends
                    // playback.
                    if (Math.Abs(Volume) < 0.001f)
                    {
                        Stop();
                    }
                    else
                    {
                        _UpdateRequired = true;
                    }

                    _Fading = false;
                }
            }

            // Without this dirty-flag check, the player would write to OpenAL on every frame.
            if (!_UpdateRequired)
            {
                return;
            }

            UpdateSound();
            _UpdateRequired = false;
        }

        /// <summary>
        /// The fade starts from the current volume, and Update interpolates toward the target from
        /// then on.
        /// </summary>
        public void SetFade(float target, TimeSpan timeInSec)
        {
            _TargetVol = target;
            _StartVol = _Volume;
            _FadeDuration = timeInSec;
            _FadeElapsedTime = TimeSpan.Zero;
            _Fading = true;
        }

        private void UpdateSound()
        {
            if (!_Registered)
            {
                return; //Cant do anything until this is registered to a source
            }

            // The effective gain multiplies the player volume by the master volume, the category
            // volume and Mute. Example: 0.8 × 0.5 × 1 × 1 gives 0.4, and a Mute of 0 silences the
            // sound.
            float volume = Volume * AudioService.MasterVolume;
            volume *= AudioService.Instance.GetCategoryVolume(Category);   //Multiply the volume by the category volume
            volume *= AudioService.Mute;

            int sourceId = (AudioService.Instance as IAudioManagerInternal).GetSourceID((this as IAudioPlayerInternal).AssignedChannel);
            if (sourceId == -1)
            {
                Logger.Log(Logger.LogType.ERROR, "Trying to Pause sound that is not in an audio channel");
                return;
            }

            AL.Source(sourceId, ALSourcef.Gain, volume);
            // Pitch follows engine speed: pitch 1 with a multiplier of 2 plays at 2.
            AL.Source(sourceId, ALSourcef.Pitch, Pitch * GameCore.GetInstance().EngineSpeedMultiplier);
            AL.Source(sourceId, ALSourceb.Looping, Looping);
            AL.Source(sourceId, ALSourcei.SourceType, 4137);
        }

        /// <summary>
        /// Other code can call this to make the next Update recompute gain, pitch and looping even
        /// though no property on this player changed.
        /// </summary>
        void IAudioPlayerInternal.SetRequireUpdate()
        {
            _UpdateRequired = true;
        }

        /// <summary>
        /// Dispose cancels the timer and marks the player disposed; it does not stop the source or
        /// unregister the player.
        /// </summary>
        public override void Dispose()
        {
            _TimeoutCallback?.CancelTimer();
            _TimeoutCallback = null;

            _Disposed = true;
        }
    }
}

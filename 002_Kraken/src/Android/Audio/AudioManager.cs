/*
 * Runs OpenAL playback through a fixed table of channels, where each channel owns one OpenAL
 * source made when the object is built and holds at most one registered audio player. Sound data
 * is loaded into a shared list keyed by file path, and players look it up from there. Master,
 * category and mute changes do not touch OpenAL directly: they flag every registered player with
 * SetRequireUpdate, and the periodic Update then calls each player's Update. Two locks guard the
 * shared state, one on the loaded-data list and one on the channel table, and DisposeAudioData
 * takes them in that order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Android;
using Android.Content.Res;
using Android.Util;
using Kraken.Core;
using Kraken.Core.Audio;
using Kraken.Core.ErrorManagement;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using OpenTK.Audio;
using OpenTK.Audio.OpenAL;
using static Kraken.Core.Audio.AudioService;
using Logger = Kraken.Core.ErrorManagement.Logger;

namespace Kraken.Android.Audio
{
    public partial class AudioManager : AudioSubSystem, IAudioManagerInternal, IAudioManager
    {
	    /// <summary>
	    /// Static, so every instance shares one OpenAL context; Dispose clears it, so it is torn
	    /// down only once.
	    /// </summary>
	    private static AudioContext	                   _AudioContext;
		/// <summary>
		/// One key for every Channels value below ChannelMax, filled in the constructor; a null
		/// value marks a free channel.
		/// </summary>
		private readonly Dictionary<Channels, IAudioPlayer> _AudioChannels;
        private readonly Dictionary<Category, float>        _CategoryVols;
        private readonly List<AudioData>               _LoadedAudioData = new List<AudioData>();
        
        /// <summary>
        /// Channels that automatic assignment in RegisterAudioPlayer skips; a player that names a
        /// reserved channel explicitly can still take it.
        /// </summary>
        private readonly List<Channels>                _ReservedChannels = new List<Channels>();
        public AudioManager()
        {
            // Set before the OpenAL setup, so the instance is published even when that setup
            // throws.
            AudioService.Instance = this;
	        
	        lock (AudioService.LockingObject)
	        {
		        try
		        {
			        _AudioContext = new AudioContext();
			        _AudioContext.MakeCurrent();
			        // Makes one OpenAL source per channel; GetSourceID and GetDebugData index this
			        // array by channel number.
			        _SourceIDs = AL.GenSources((int) Channels.ChannelMax);
		        }
		        catch (Exception ex)
		        {
			        // The failure is only logged, so construction goes on and still builds the
			        // volume and channel tables below.
			        Logger.Log(Logger.LogType.ERROR, "Audio Manager Failed to initialise");
			        Logger.Log(Logger.LogType.ERROR, ex);
		        }

		        _CategoryVols = new Dictionary<Category, float>();
		        for (int i = 0; i < (int) Category.Max; i++)
		        {
			        // Every category starts at full volume (1).
			        _CategoryVols.Add((Category) i, 1);
		        }

		        _AudioChannels = new Dictionary<Channels, IAudioPlayer>();
		        for (int i = 0; i < (int) Channels.ChannelMax; i++) {
			        _AudioChannels.Add((Channels) i, null);
		        }
		        _EngineSpeed = GameCore.GetInstance().EngineSpeedMultiplier;
		        // While the platform is blocked, every player is paused, and it is resumed after
		        // the unblock.
		        EventsService.HookEvent(Core.Events.Defined.Pal.OnPreBlock, ((IAudioManagerInternal) this).PauseChannels);
		        EventsService.HookEvent(Core.Events.Defined.Pal.OnPostUnblock, ((IAudioManagerInternal) this).ResumeChannels);
	        }
        }

        private float _EngineSpeed
        {
            get; set;
        }

        internal override void Init() {}

        /// <summary>
        /// Builds AudioData from raw bytes with the (byte[], string) constructor; a path that is
        /// already loaded is skipped with a warning, not replaced.
        /// </summary>
        void IAudioManagerInternal.LoadPack(byte[] data, String filePath)
        {
            lock (_LoadedAudioData)
            {
                // Only load it if it doesn't already exist
                if (_LoadedAudioData.FirstOrDefault(ad => ad.FilePath == filePath) == null) {
                    var newData = Activator.CreateInstance(typeof(AudioData), data, filePath) as AudioData;
                    _LoadedAudioData.Add(newData);
                }
                else
                {
                    Logger.Log(Logger.LogType.WARNING, "Audio File: " + filePath + " is already loaded");
                }
            }
        }

        /// <summary>
        /// Same duplicate rule as LoadPack, but uses the AudioData constructor that takes only the
        /// path.
        /// </summary>
        public void LoadSound(String filePath)
        {
            lock (_LoadedAudioData) {
                // Only load it if it doesn't already exist
                if (_LoadedAudioData.FirstOrDefault(ad => ad.FilePath == filePath) == null) {
                    var newData = Activator.CreateInstance(typeof(AudioData), filePath) as AudioData;
                    _LoadedAudioData.Add(newData);
                }
                else
                {
                    Logger.Log(Logger.LogType.WARNING, "Audio File: " + filePath + " is already loaded");
                }
            }
        }

        public AudioData GetAudioData(String filePath)
        {
            lock (_LoadedAudioData)
            {
                 // A ".wav" request is looked up as the ".ogg" entry: for example, "sfx/hit.wav"
                 // becomes "sfx/hit.ogg". Replace changes every ".wav" in the string, not only the
                 // extension.
                 if (Path.GetExtension(filePath)?.ToLower() == ".wav") {
                    filePath = filePath.Replace(".wav", ".ogg");
                }

                AudioData data = _LoadedAudioData.FirstOrDefault(ad => ad.FilePath == filePath);
               
                if (data == null) {
                    // A missing entry is an error here. Use AudioDataLoaded first to test without
                    // throwing.
                    throw new InvalidDataException("Invalid filepath passed to GetAudioData\n" +
                                                   "Sound either not loaded or path incorrect\n" + filePath);
                }
                return data;
            }
        }

        public override void SetMasterVolume(float vol)
        {

            // 0 and 1 are allowed; for example, 1.2 or -0.1 throws before any state changes.
            if (vol < 0 || vol > 1)
            {
                throw new ArgumentOutOfRangeException("vol", "Vol must be between 0 and 1 inclusive");
            }
			lock (LockingObject)
            {                
                MasterVolume = vol;
            }
            lock (_AudioChannels)
            {

                // Players pick up the new master volume only through this flag, on their next
                // Update.
                foreach (var e in _AudioChannels)
                {
                    (e.Value as IAudioPlayerInternal)?.SetRequireUpdate();
                }
            }
        }

        public float GetMasterVolume()
        {
			lock (LockingObject)
            {
                return MasterVolume;
            }
        }

        bool IAudioManagerInternal.RegisterAudioPlayer(IAudioPlayer audioPlayer)
        {
            lock (_AudioChannels)
            {
                // ChannelMax is the sentinel for "no channel requested", so a free channel is
                // picked automatically.
                if (audioPlayer.Channel == Channels.ChannelMax)
                { //Means we have no manually requested channel assigned
                    int i = -1;
                    if (i == -1)
                        while (++i < (int)Channels.ChannelMax)
                        {
                            if (!_ReservedChannels.Contains((Channels)i) &&
                                _AudioChannels[(Channels)i] == null)
                            {
                                break;
                            }
                        }
                    // When no slot qualifies, the loop ends with i equal to ChannelMax, so
                    // registration fails and returns false.
                    if (i == -1 || i >= (int)Channels.ChannelMax)
                    {
                        Logger.Log(Logger.LogType.WARNING, "Could not find free channel for Audioplayer");
                        return false;
                    }

                    ((audioPlayer as IAudioPlayerInternal).AssignedChannel) = (Channels)i;
                    _AudioChannels[(Channels)i] = audioPlayer;

                    return true; //success
                }
                else
                {
                    // An explicit request always wins: the current occupant is stopped and
                    // unregistered. The lock is re-entered inside that call, which Monitor allows
                    // on the same thread.
                    if (_AudioChannels[audioPlayer.Channel] != null)
                    {
                        ((IAudioManagerInternal)this).UnregisterAudioPlayer(_AudioChannels[audioPlayer.Channel], true);
                    }
                    _AudioChannels[audioPlayer.Channel] = audioPlayer;
                    (audioPlayer as IAudioPlayerInternal).AssignedChannel = audioPlayer.Channel;


                    return true; //success
                }
            }
        }

        internal override void Update(TimeSpan timeSinceUpdate)
        {
            lock (_AudioChannels)
            {
                UpdateAudioPlayers(timeSinceUpdate);
            }
        }

        /// <summary>
        /// Reads the engine speed multiplier once per tick and compares it with the cached value.
        /// When it has changed, every player is flagged before its Update, so speed-dependent
        /// playback is recalculated that same tick.
        /// </summary>
        private void UpdateAudioPlayers(TimeSpan timeSinceUpdate)
        {
            bool changed = GameCore.GetInstance().EngineSpeedMultiplier != _EngineSpeed;
            _EngineSpeed = GameCore.GetInstance().EngineSpeedMultiplier;

            lock (_AudioChannels) {
                // Count equals ChannelMax because the constructor adds every channel key, so each
                // (Channels)i lookup is present.
                for (int i = 0; i < _AudioChannels.Count; i++)
                {
                    if (changed)
                    {
                        (_AudioChannels[(Channels)i] as IAudioPlayerInternal)?.SetRequireUpdate();
                    }
                    (_AudioChannels[(Channels)i] as IAudioPlayerInternal)?.Update(timeSinceUpdate);
                }
            }
        }

        int IAudioManagerInternal.GetSourceID(Channels channel)
        {
            // ChannelMax is not a real channel, so it returns -1 with a warning instead of reading
            // past the source array.
            if (channel == Channels.ChannelMax)
            {
                Logger.Log(Logger.LogType.WARNING, string.Format(
                    "Invalid value passed to GetSourceID\nSource: {0}",
                    channel));
                return -1;
            }

            return _SourceIDs[(int)channel];
        }

        void IAudioManagerInternal.UnregisterAudioPlayer(IAudioPlayer audioPlayer, bool stopAudio)
        {
            // A null player is a no-op.
            if (audioPlayer == null)
            {
                return;
            }

            lock (_AudioChannels) {
                if (stopAudio) {
                    audioPlayer.Stop();
                }

                // Frees the slot by the player's AssignedChannel, which RegisterAudioPlayer set
                // when the player was registered.
                _AudioChannels[(audioPlayer as IAudioPlayerInternal).AssignedChannel] = null;
            }
        }

        public float GetCategoryVolume(Category cat)
        {
            return _CategoryVols[cat];
        }

        /// <summary>
        /// No range check and no lock here, unlike SetMasterVolume; the value is stored as given,
        /// then every player is flagged to recompute.
        /// </summary>
        public void SetCategoryVolume(Category cat, float mod)
        {
            _CategoryVols[cat] = mod;

            lock (_AudioChannels) {
                foreach (var e in _AudioChannels)
                {
                    (e.Value as IAudioPlayerInternal)?.SetRequireUpdate();
                }
            }
        }

        /// <summary>
        /// One line per channel: the gain and pitch OpenAL reports for the source, next to the
        /// player's own Volume and data path. For example: "  03: 0.50, 1.00, 1.00, PLAYING,
        /// sfx/hit.ogg". An empty channel shows 0 volume and no name.
        /// </summary>
        string IAudioManagerInternal.GetDebugData()
        {
            lock (_AudioChannels) {
                var ret = new StringBuilder();
                ret.Append("AUDIO\nCHNL:  VOL, TVOL,PITCH,STATE,NAME\n");
                for (int i = 0; i < (int)Channels.ChannelMax; i++)
                {
                    float vol = 0;
                    string file = "";

                    AL.GetSource(_SourceIDs[i], ALSourcef.Gain, out float actualVol);
                    AL.GetSource(_SourceIDs[i], ALSourcef.Pitch, out float actualPitch);
                    AL.GetSource(_SourceIDs[i], ALGetSourcei.SourceState, out var state);
                    if (_AudioChannels[(Channels) i] != null) {
                        vol = _AudioChannels[(Channels) i].Volume;

                        file = _AudioChannels[(Channels) i].Data.FilePath;
                    }

                    ret.AppendFormat("  {0:D2}: {1:F2}, {2:F2}, {3:F2}, {4}, {5}\n", 
                        i,
                        actualVol,
                        vol,
                        actualPitch,
                        ((ALSourceState) state).ToString().ToUpperInvariant(),
                        file);
                }

                return ret.ToString();
            }
        }

        public void ReserveChannel(Channels channel)
        {
            lock (_ReservedChannels)
            {
                // Reserving a channel twice has no extra effect, and unreserving one that is not
                // reserved does nothing.
                if (!_ReservedChannels.Contains(channel))
                {
                    _ReservedChannels.Add(channel);
                }
            }
        }

        public void UnReserveChannel(Channels channel)
        {
            lock (_ReservedChannels)
            {
                if (_ReservedChannels.Contains(channel))
                {
                    _ReservedChannels.Remove(channel);
                }
            }
        }

        /// <summary>
        /// _Disposed is set before the lock. The null check makes a second call return early, after
        /// events are unhooked and the context has been released once.
        /// </summary>
        public override void Dispose() {
            _Disposed = true;

            lock (LockingObject) {
                if (_AudioContext == null) {
                    return;
                }
                EventsService.UnHookEvent(Core.Events.Defined.Pal.OnPreBlock, ((IAudioManagerInternal) this).PauseChannels);
                EventsService.UnHookEvent(Core.Events.Defined.Pal.OnPostUnblock, ((IAudioManagerInternal) this).ResumeChannels);
				_AudioContext.Dispose();
                _AudioContext = null;

            }
        }

        /// <summary>
        /// true pauses and false resumes every occupied channel. This is the handler behind the
        /// block and unblock events hooked in the constructor.
        /// </summary>
        public void PauseAllChannels(bool pause)
        {
            lock (_AudioChannels)
            {
                foreach (var e in _AudioChannels)
                {
                    if (e.Value != null)
                    {
                        if (pause)
                        {
                            e.Value?.Pause();
                        }
                        else
                        {
                            e.Value?.Resume();
                        }
                    }
                }
            }
        }

        public bool AudioDataLoaded(string filePath)
        {
            lock (_LoadedAudioData)
            {
                if (Path.GetExtension(filePath)?.ToLower() == ".wav")
                {
                    filePath = filePath.Replace(".wav", ".ogg");
                }
                return _LoadedAudioData.FirstOrDefault(ad => ad.FilePath == filePath) != null;
            }
        }

        /// <summary>
        /// Builds the player type named by Core.SystemTypes.AudioPlayer by reflection, non-public
        /// constructors included. The argument array must match that constructor's parameter order.
        /// The default ChannelMax is the sentinel that RegisterAudioPlayer treats as "pick a free
        /// channel".
        /// </summary>
        public IAudioPlayer CreateAudioPlayer(AudioData data, bool playOnStart = false, Channels audioChannel = Channels.ChannelMax, Action onComplete = null,
                                                        float timeInSec = 10, bool disposeOnComplete = true, float volume = 1) {

            return Activator.CreateInstance(Core.SystemTypes.AudioPlayer, 
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { data, playOnStart, audioChannel, onComplete, timeInSec, disposeOnComplete, volume},null) as IAudioPlayer;
        }
        public IAudioPlayer CreateAudioPlayer(string filepath, bool playOnStart = false, Channels audioChannel = Channels.ChannelMax, Action onComplete = null,
            float timeInSec = 10, bool disposeOnComplete = true, float volume = 1) {

            return Activator.CreateInstance(Core.SystemTypes.AudioPlayer,
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null,
                    new object[] { filepath, playOnStart, audioChannel, onComplete, timeInSec, disposeOnComplete, volume},null) as IAudioPlayer;
        }

        /// <summary>
        /// Unlike GetAudioData, the path is not remapped from .wav to .ogg, so it must match the
        /// stored FilePath exactly, or it throws.
        /// </summary>
        void IAudioManagerInternal.DisposeAudioData(String filePath)
        {
            lock (_LoadedAudioData)
            {
                AudioData data = _LoadedAudioData.FirstOrDefault(ad => ad.FilePath == filePath);
                if (data == null)
                {
                    throw new InvalidDataException("Invalid File Path passed to DisposeAudioData\n" +
                        	                        "Path: "+ filePath);
                }

                lock (_AudioChannels)
                {
                    // Every player still using this data is stopped and disposed before the data
                    // itself is released.
                    for (int i = 0; i < (int) Channels.ChannelMax; i++) {
                        if (_AudioChannels[(Channels) i] != null && _AudioChannels[(Channels) i].Data.FilePath == filePath) {
                            _AudioChannels[(Channels) i].Stop();
                            // The slot is checked again after Stop, before Dispose is called on
                            // it.
                            if (_AudioChannels[(Channels) i] != null && !_AudioChannels[(Channels) i].IsDisposed()) {
                                _AudioChannels[(Channels) i].Dispose();
                            }
                        }
                    }
                }

                // Removed from the list first, so no lookup can return the data once it is
                // disposed.
                _LoadedAudioData.Remove(data);
                data.Dispose();
            }
        }

        void IAudioManagerInternal.PauseChannels(object data)
        {
            PauseAllChannels(true);
        }

        void IAudioManagerInternal.ResumeChannels(object data)
        {
            PauseAllChannels(false);
        }

        public int[] APIGenBuffers(int count)
        {
            return AL.GenBuffers(count);
        }

        public void APIBufferData(int bid, int format, byte[] buffer, int size, int freq)
        {
            // The format int is cast straight to OpenAL's ALFormat, so callers must pass OpenAL
            // format values.
            AL.BufferData(bid, (ALFormat)format, buffer, size, freq);
        }

        int IAudioManagerInternal.APIGetBufferFrequency(int bufferID)
        {
            AL.GetBuffer(bufferID, ALGetBufferi.Frequency, out int freq);
            return freq;
        }
		
		
		public void SetMute(bool mute)
		{
			lock (LockingObject)
			{                
				// Stored as a factor: 0 when muted and 1 when not. Players pick it up after being
				// flagged below.
				Mute = mute ? 0 : 1;
			}
			lock (_AudioChannels)
			{
				foreach (var e in _AudioChannels)
				{
					(e.Value as IAudioPlayerInternal)?.SetRequireUpdate();
				}
			}
		}

    }
}

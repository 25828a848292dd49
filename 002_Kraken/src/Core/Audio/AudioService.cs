using System;

namespace Kraken.Core.Audio
{
    /// <summary>
    /// The channel-based audio service that a platform's audio manager implements: mixer channels,
    /// categories, master volume and mute, and the manager instance the players talk to.
    /// </summary>
    public static class AudioService
    {
        /// <summary>
        /// Mixer channels; a channel's number is its source index, ChannelMax means none was asked for.
        /// </summary>
        public enum Channels
        {
            ChannelMax = AudioSubSystem.NUM_CHANNELS
        }

        /// <summary>
        /// Volume groups; every player belongs to one.
        /// </summary>
        public enum Category
        {
            Default = 0,
            Max
        }

        public static readonly object LockingObject = new object();

        public static float MasterVolume = 1f;

        /// <summary>
        /// A volume multiplier: 0 when muted, 1 otherwise.
        /// </summary>
        public static float Mute = 1f;

        public static IAudioManager Instance { get; set; }
    }

    public interface IAudioManager
    {
        float GetCategoryVolume(AudioService.Category cat);

        AudioData GetAudioData(string filePath);
    }

    public interface IAudioManagerInternal
    {
        void LoadPack(byte[] data, string filePath);
        bool RegisterAudioPlayer(IAudioPlayer audioPlayer);
        int GetSourceID(AudioService.Channels channel);
        void UnregisterAudioPlayer(IAudioPlayer audioPlayer, bool stopAudio);
        string GetDebugData();
        void DisposeAudioData(string filePath);
        void PauseChannels(object data);
        void ResumeChannels(object data);
        int[] APIGenBuffers(int count);
        void APIBufferData(int bid, int format, byte[] buffer, int size, int freq);
        int APIGetBufferFrequency(int bufferID);
    }

    public interface IAudioPlayer : IDisposable
    {
        AudioData Data { get; }
        AudioService.Channels Channel { get; }
        float Volume { get; set; }
        void Stop();
        void Pause();
        void Resume();
        bool IsDisposed();
    }

    public interface IAudioPlayerInternal : IAudioPlayer
    {
        AudioService.Channels AssignedChannel { get; set; }
        void Update(TimeSpan timeSinceLastUpdate);
        void SetRequireUpdate();
    }
}

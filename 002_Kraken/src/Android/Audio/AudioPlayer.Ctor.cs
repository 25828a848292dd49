using System;
using Kraken.Core.Audio;

namespace Kraken.Android.Audio
{
    /// <summary>
    /// The constructors AudioManager.CreateAudioPlayer calls (data or file path, play at once, channel,
    /// completion callback, timeout in seconds, dispose when complete, volume).
    /// </summary>
    internal partial class AudioPlayer
    {
        internal AudioPlayer(AudioData data, bool playOnStart, AudioService.Channels channel, Action onComplete, float timeInSec, bool disposeOnComplete, float volume)
        {
            Data = data;
            Channel = channel;
            _OnComplete = onComplete;
            _TimeoutSpan = TimeSpan.FromSeconds(timeInSec);
            DisposeOnComplete = disposeOnComplete;
            _Volume = _TargetVol = volume;
            _Pitch = 1f;

            if (playOnStart)
            {
                Play();
            }
        }

        internal AudioPlayer(string filePath, bool playOnStart, AudioService.Channels channel, Action onComplete, float timeInSec, bool disposeOnComplete, float volume)
            : this(AudioService.Instance.GetAudioData(filePath), playOnStart, channel, onComplete, timeInSec, disposeOnComplete, volume)
        {
        }
    }
}

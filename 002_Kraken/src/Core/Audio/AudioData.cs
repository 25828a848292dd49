/*
 * Decodes a WAVE byte image into one audio-service buffer while the object is being built. The
 * constructor takes the given bytes, or reads them from FilePath. Load walks the RIFF chunks,
 * takes the format from "fmt " and uploads the first "data" chunk through IAudioManagerInternal,
 * setting BufferIds and Duration. Any failure is logged rather than thrown, so a caller always
 * gets an object with LoadComplete true and must check BufferIds.
 */
using System;
using System.IO;
using System.Text;
using Kraken.Core.ErrorManagement;
using Kraken.Core.Sys;

namespace Kraken.Core.Audio
{
    /// <summary>
    /// A sound's samples, decoded from a RIFF WAVE file (8 or 16 bit PCM, mono or stereo) and
    /// handed to the audio service's buffers.
    /// </summary>
    public class AudioData : SoundObject
    {
        // OpenAL buffer formats
        private const int MONO8 = 0x1100, MONO16 = 0x1101, STEREO8 = 0x1102, STEREO16 = 0x1103;

        public string FilePath { get; }

        /// <summary>
        /// Starts empty rather than null, and stays empty if loading fails before a buffer is
        /// generated.
        /// </summary>
        public int[] BufferIds { get; private set; } = new int[0];

        public bool LoadComplete { get; private set; }

        /// <summary>
        /// Length in seconds.
        /// </summary>
        public float Duration { get; private set; }

        public AudioData(string filePath) : this(null, filePath)
        {
        }

        public AudioData(byte[] data, string filePath)
        {
            FilePath = filePath;
            try
            {
                Load(data ?? Io.ReadAllBytes(filePath));
            }
            catch (Exception e)
            {
                Logger.Log(Logger.LogType.ERROR, "Audio file " + filePath + " not loaded: " + e.Message);
            }
            // Set after the try, so it only means loading ended, not that it succeeded.
            LoadComplete = true;
        }

        private void Load(byte[] data)
        {
            using (var reader = new BinaryReader(new MemoryStream(data)))
            {
                if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "RIFF")
                {
                    throw new InvalidDataException("not a RIFF WAVE file");
                }
                // Skips the RIFF size field; the chunk walk below is bounded by the stream length
                // instead.
                reader.ReadInt32();
                if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "WAVE")
                {
                    throw new InvalidDataException("not a RIFF WAVE file");
                }
                int channels = 0, rate = 0, bits = 0;
                // Stops when fewer than 8 bytes remain for a chunk header, and the method then
                // throws "no data chunk".
                while (reader.BaseStream.Position + 8 <= reader.BaseStream.Length)
                {
                    string id = Encoding.ASCII.GetString(reader.ReadBytes(4));
                    int size = reader.ReadInt32();
                    // RIFF chunks are padded to even length, so a chunk of size 5 moves the reader
                    // 6 bytes past its header.
                    long next = reader.BaseStream.Position + size + (size & 1);
                    if (id == "fmt ")
                    {
                        if (reader.ReadInt16() != 1)
                        {
                            throw new InvalidDataException("not PCM");
                        }
                        channels = reader.ReadInt16();
                        rate = reader.ReadInt32();
                        reader.ReadInt32();
                        reader.ReadInt16();
                        bits = reader.ReadInt16();
                    }
                    else if (id == "data")
                    {
                        // The fmt chunk has to come first; a data chunk seen before it finds
                        // channels still 0 and is rejected here.
                        if (channels < 1 || channels > 2 || (bits != 8 && bits != 16))
                        {
                            throw new InvalidDataException("unsupported format: " + channels + " channels, " + bits + " bits");
                        }
                        byte[] pcm = reader.ReadBytes(size);
                        int format = channels == 1 ? (bits == 8 ? MONO8 : MONO16) : (bits == 8 ? STEREO8 : STEREO16);
                        var service = (IAudioManagerInternal)AudioService.Instance;
                        BufferIds = service.APIGenBuffers(1);
                        service.APIBufferData(BufferIds[0], format, pcm, pcm.Length, rate);
                        // Bytes divided by bytes per second, e.g. 176400 bytes of 16 bit stereo at
                        // 44100 Hz is 176400 / (44100 * 2 * 2) = 1 second.
                        Duration = pcm.Length / (float)(rate * channels * (bits / 8));
                        return;
                    }
                    reader.BaseStream.Position = next;
                }
                throw new InvalidDataException("no data chunk");
            }
        }

        public override void Dispose()
        {
            _Disposed = true;
        }
    }
}

// Stand-in for Sbatman.Serialize's Packet: an id plus an ordered list of values, kept in a type-tagged binary form of its own.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace Sbatman.Serialize
{
    /// <summary>
    /// Holds a type id and the values added to it, in order. Each value is written as a one-byte
    /// tag and its data the moment it is added, so later changes to the source object do not show.
    /// ToByteArray gives the id, the payload length and the payload; FromByteArray reads that back.
    /// </summary>
    public class Packet : IDisposable
    {
        #region Types

        private enum Tag : byte
        {
            Null,
            Bool,
            Byte,
            Short,
            Int,
            Long,
            UShort,
            UInt,
            ULong,
            Float,
            Double,
            Decimal,
            TimeSpan,
            DateTime,
            Guid,
            String,
            Bytes,
            CompressedBytes,
            Packet,
            List
        }

        private static readonly Dictionary<Type, Tag> _Tags = new Dictionary<Type, Tag>
        {
            { typeof(bool), Tag.Bool },
            { typeof(byte), Tag.Byte },
            { typeof(short), Tag.Short },
            { typeof(int), Tag.Int },
            { typeof(long), Tag.Long },
            { typeof(ushort), Tag.UShort },
            { typeof(uint), Tag.UInt },
            { typeof(ulong), Tag.ULong },
            { typeof(float), Tag.Float },
            { typeof(double), Tag.Double },
            { typeof(decimal), Tag.Decimal },
            { typeof(TimeSpan), Tag.TimeSpan },
            { typeof(DateTime), Tag.DateTime },
            { typeof(Guid), Tag.Guid },
            { typeof(string), Tag.String },
            { typeof(byte[]), Tag.Bytes },
            { typeof(Packet), Tag.Packet }
        };

        #endregion

        #region Variables

        private const int HEADER_SIZE = 6;

        private MemoryStream _Data;
        private BinaryWriter _Writer;

        #endregion

        #region Constructor

        public Packet(ushort type, int initialSize = 128)
        {
            Type = type;
            _Data = new MemoryStream(Math.Max(initialSize, 0));
            _Writer = new BinaryWriter(_Data);
        }

        #endregion

        #region Properties

        public ushort Type { get; }

        #endregion

        #region Methods

        public void Add(bool value) { Write(Tag.Bool, value); }
        public void Add(byte value) { Write(Tag.Byte, value); }
        public void Add(short value) { Write(Tag.Short, value); }
        public void Add(int value) { Write(Tag.Int, value); }
        public void Add(long value) { Write(Tag.Long, value); }
        public void Add(ushort value) { Write(Tag.UShort, value); }
        public void Add(uint value) { Write(Tag.UInt, value); }
        public void Add(ulong value) { Write(Tag.ULong, value); }
        public void Add(float value) { Write(Tag.Float, value); }
        public void Add(double value) { Write(Tag.Double, value); }
        public void Add(decimal value) { Write(Tag.Decimal, value); }
        public void Add(TimeSpan value) { Write(Tag.TimeSpan, value); }
        public void Add(DateTime value) { Write(Tag.DateTime, value); }
        public void Add(Guid value) { Write(Tag.Guid, value); }
        public void Add(string value) { Write(Tag.String, value); }
        public void Add(Packet value) { Write(Tag.Packet, value); }

        /// <summary>
        /// Adds a byte array; when compress is set it is stored deflated and GetObjects still returns
        /// the original bytes.
        /// </summary>
        public void Add(byte[] value, bool compress = false)
        {
            Write(compress ? Tag.CompressedBytes : Tag.Bytes, value);
        }

        /// <summary>
        /// Adds a value of any type the Add overloads take, or a List of one of them, by its runtime
        /// type. GetObjects returns it as that same type.
        /// </summary>
        public void AddObject(object value)
        {
            Write(TagOf(value), value);
        }

        /// <summary>
        /// Every value added, in order, with its own type; nested packets come back as new Packets.
        /// </summary>
        public object[] GetObjects()
        {
            CheckDisposed();
            List<object> objects = new List<object>();
            using (BinaryReader reader = new BinaryReader(new MemoryStream(_Data.GetBuffer(), 0, (int)_Data.Length, false)))
            {
                while (reader.BaseStream.Position < reader.BaseStream.Length)
                {
                    objects.Add(Read(reader));
                }
            }
            return objects.ToArray();
        }

        /// <summary>
        /// Layout: the type id (2 bytes), the payload length (4 bytes), then the payload, all little
        /// endian.
        /// </summary>
        public byte[] ToByteArray()
        {
            CheckDisposed();
            using (MemoryStream ret = new MemoryStream(HEADER_SIZE + (int)_Data.Length))
            using (BinaryWriter w = new BinaryWriter(ret))
            {
                w.Write(Type);
                w.Write((int)_Data.Length);
                w.Write(_Data.GetBuffer(), 0, (int)_Data.Length);
                w.Flush();
                return ret.ToArray();
            }
        }

        /// <summary>
        /// Reads a packet written by ToByteArray; null data gives null.
        /// </summary>
        public static Packet FromByteArray(ref byte[] data)
        {
            if (data == null) return null;
            if (data.Length < HEADER_SIZE) throw new InvalidDataException("Packet data is shorter than its header");
            using (BinaryReader reader = new BinaryReader(new MemoryStream(data, false)))
            {
                ushort type = reader.ReadUInt16();
                int length = reader.ReadInt32();
                if (length < 0 || length > data.Length - HEADER_SIZE) throw new InvalidDataException("Packet length does not match its data");
                Packet ret = new Packet(type, length);
                ret._Data.Write(data, HEADER_SIZE, length);
                return ret;
            }
        }

        /// <summary>
        /// A separate packet with the same id and values.
        /// </summary>
        public Packet Copy()
        {
            byte[] data = ToByteArray();
            return FromByteArray(ref data);
        }

        public void Dispose()
        {
            if (_Data == null) return;
            _Writer.Dispose();
            _Data.Dispose();
            _Writer = null;
            _Data = null;
        }

        private void CheckDisposed()
        {
            if (_Data == null) throw new ObjectDisposedException(nameof(Packet));
        }

        private static Tag TagOf(object value)
        {
            if (value == null) return Tag.Null;
            Type type = value.GetType();
            if (value is Packet) return Tag.Packet;
            if (_Tags.TryGetValue(type, out Tag tag)) return tag;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && _Tags.ContainsKey(type.GetGenericArguments()[0])) return Tag.List;
            throw new NotSupportedException(string.Format("A Packet cannot hold a value of type {0}", type));
        }

        private void Write(Tag tag, object value)
        {
            CheckDisposed();
            WriteTagged(_Writer, value == null ? Tag.Null : tag, value);
        }

        private static void WriteTagged(BinaryWriter w, Tag tag, object value)
        {
            w.Write((byte)tag);
            switch (tag)
            {
                case Tag.Null: break;
                case Tag.Bool: w.Write((bool)value); break;
                case Tag.Byte: w.Write((byte)value); break;
                case Tag.Short: w.Write((short)value); break;
                case Tag.Int: w.Write((int)value); break;
                case Tag.Long: w.Write((long)value); break;
                case Tag.UShort: w.Write((ushort)value); break;
                case Tag.UInt: w.Write((uint)value); break;
                case Tag.ULong: w.Write((ulong)value); break;
                case Tag.Float: w.Write((float)value); break;
                case Tag.Double: w.Write((double)value); break;
                case Tag.Decimal: w.Write((decimal)value); break;
                case Tag.TimeSpan: w.Write(((TimeSpan)value).Ticks); break;
                case Tag.DateTime: w.Write(((DateTime)value).ToBinary()); break;
                case Tag.Guid: w.Write(((Guid)value).ToByteArray()); break;
                case Tag.String: w.Write((string)value); break;
                case Tag.Bytes: WriteBytes(w, (byte[])value); break;
                case Tag.CompressedBytes:
                    {
                        byte[] raw = (byte[])value;
                        using (MemoryStream packed = new MemoryStream())
                        {
                            using (DeflateStream deflate = new DeflateStream(packed, CompressionLevel.Optimal, true))
                            {
                                deflate.Write(raw, 0, raw.Length);
                            }
                            w.Write(raw.Length);
                            WriteBytes(w, packed.ToArray());
                        }
                        break;
                    }
                case Tag.Packet: WriteBytes(w, ((Packet)value).ToByteArray()); break;
                case Tag.List:
                    {
                        IList list = (IList)value;
                        w.Write((byte)_Tags[value.GetType().GetGenericArguments()[0]]);
                        w.Write(list.Count);
                        foreach (object item in list)
                        {
                            WriteTagged(w, TagOf(item), item);
                        }
                        break;
                    }
            }
        }

        private static void WriteBytes(BinaryWriter w, byte[] bytes)
        {
            w.Write(bytes.Length);
            w.Write(bytes);
        }

        private static object Read(BinaryReader r)
        {
            Tag tag = (Tag)r.ReadByte();
            switch (tag)
            {
                case Tag.Null: return null;
                case Tag.Bool: return r.ReadBoolean();
                case Tag.Byte: return r.ReadByte();
                case Tag.Short: return r.ReadInt16();
                case Tag.Int: return r.ReadInt32();
                case Tag.Long: return r.ReadInt64();
                case Tag.UShort: return r.ReadUInt16();
                case Tag.UInt: return r.ReadUInt32();
                case Tag.ULong: return r.ReadUInt64();
                case Tag.Float: return r.ReadSingle();
                case Tag.Double: return r.ReadDouble();
                case Tag.Decimal: return r.ReadDecimal();
                case Tag.TimeSpan: return new TimeSpan(r.ReadInt64());
                case Tag.DateTime: return DateTime.FromBinary(r.ReadInt64());
                case Tag.Guid: return new Guid(r.ReadBytes(16));
                case Tag.String: return r.ReadString();
                case Tag.Bytes: return r.ReadBytes(r.ReadInt32());
                case Tag.CompressedBytes:
                    {
                        byte[] raw = new byte[r.ReadInt32()];
                        using (DeflateStream deflate = new DeflateStream(new MemoryStream(r.ReadBytes(r.ReadInt32())), CompressionMode.Decompress))
                        {
                            deflate.ReadExactly(raw, 0, raw.Length);
                        }
                        return raw;
                    }
                case Tag.Packet:
                    {
                        byte[] data = r.ReadBytes(r.ReadInt32());
                        return FromByteArray(ref data);
                    }
                case Tag.List:
                    {
                        Tag itemTag = (Tag)r.ReadByte();
                        Type itemType = _Tags.First(t => t.Value == itemTag).Key;
                        IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType));
                        int count = r.ReadInt32();
                        for (int i = 0; i < count; i++)
                        {
                            list.Add(Read(r));
                        }
                        return list;
                    }
                default:
                    throw new InvalidDataException(string.Format("Unknown value tag {0} in Packet data", (byte)tag));
            }
        }

        #endregion
    }
}

/*
 * Decodes the protocol-buffers wire format from a byte range, working as a cursor: position moves
 * forward and limit marks where the current message ends. Callers loop on ReadFieldHeader, which
 * sets field and wireType, and then make one typed read or a Skip for that field. Any read past
 * limit throws EndOfStreamException. ReadObject and ReadPacked narrow limit to a length-prefixed
 * block and restore it afterwards, and the repeated reads peek at the next tag with
 * NextIsSameField, rewinding when it belongs to another field.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

// ReSharper disable once CheckNamespace
namespace raksha
{
    /// <summary>
    /// Reads one message written by ProtoOutput. ReadFieldHeader gives the field number of the next
    /// field (0 at the end of the message) and remembers its wire type, so that the typed reads and
    /// Skip consume exactly that field. Nested messages are read within their length, with the same
    /// root handed on to every RakshaItem read.
    /// </summary>
    public class ProtoInput
    {
        private readonly byte[] buffer;
        private int position;
        private int limit;
        private int field;
        private WireType wireType = WireType.None;

        public RakshaRoot Root { get; private set; }

        /// <summary>
        /// A null array is read as an empty message, so the first ReadFieldHeader returns 0.
        /// </summary>
        public ProtoInput(byte[] bytes, RakshaRoot root = null)
            : this(bytes, 0, bytes == null ? 0 : bytes.Length, root)
        {
        }

        public ProtoInput(byte[] bytes, int offset, int count, RakshaRoot root = null)
        {
            buffer = bytes ?? new byte[0];
            position = offset;
            // limit is an absolute index, not a length: offset 10 with count 5 allows positions 10
            // to 14.
            limit = offset + count;
            Root = root;
        }

        public static T FromBytes<T>(byte[] bytes, RakshaRoot root = null)
            where T : ProtoItem
        {
            return (T) FromBytes(bytes, typeof(T), root);
        }

        public static ProtoItem FromBytes(byte[] bytes, Type type, RakshaRoot root = null)
        {
            var input = new ProtoInput(bytes, root);
            var item = input.Create(type);
            item.Read(input);
            return item;
        }

        public static T FromStream<T>(Stream stream, RakshaRoot root = null)
            where T : ProtoItem
        {
            // The whole stream is copied into memory first, because decoding works on one complete
            // byte array.
            using (var memory = new MemoryStream()) {
                stream.CopyTo(memory);
                return FromBytes<T>(memory.ToArray(), root);
            }
        }

        private ProtoItem Create(Type type)
        {
            // The true argument lets a non-public parameterless constructor be used.
            return (ProtoItem) Activator.CreateInstance(type, true);
        }

        /// <summary>
        /// Returns the field number of the next field, or 0 at the end of the message.
        /// </summary>
        public int ReadFieldHeader()
        {
            if (position >= limit) {
                field = 0;
                wireType = WireType.None;
                return 0;
            }
            // A tag is the field number shifted left by three, with the wire type in the low three
            // bits; for example, tag 18 gives field 2 and wire type 2.
            var tag = ReadVarUlong();
            field = (int) (tag >> 3);
            wireType = (WireType) (int) (tag & 7);
            return field;
        }

        public void Skip()
        {
            switch (wireType) {
            case WireType.Varint:
                ReadVarUlong();
                break;
            case WireType.Fixed64:
                Take(8);
                break;
            case WireType.String:
                Take(ReadLength());
                break;
            case WireType.Fixed32:
                Take(4);
                break;
            case WireType.StartGroup:
                var group = field;
                // Reads and skips fields until the EndGroup with the same number, so inner groups
                // are skipped whole through recursion; the loop also stops at the end of the
                // message.
                while (ReadFieldHeader() != 0 && !(wireType == WireType.EndGroup && field == group)) {
                    Skip();
                }
                break;
            case WireType.EndGroup:
                // A lone EndGroup has no payload to consume.
                break;
            default:
                throw new InvalidDataException("Cannot skip field " + field + " of wire type " + wireType);
            }
        }

        public int ReadInt()
        {
            // The cast keeps the low 32 bits (C# is unchecked by default), so a negative int
            // written as a ten-byte varint comes back as the same value.
            return (int) ReadVarUlong();
        }

        public uint ReadUint()
        {
            return (uint) ReadVarUlong();
        }

        public long ReadLong()
        {
            return (long) ReadVarUlong();
        }

        public ulong ReadUlong()
        {
            return ReadVarUlong();
        }

        public int ReadIntZ()
        {
            var n = (uint) ReadVarUlong();
            // ZigZag decoding maps 0, 1, 2, 3 to 0, -1, 1, -2. For n = 3, n >> 1 is 1 and -(n & 1)
            // is -1, and 1 ^ -1 is -2.
            return (int) (n >> 1) ^ -(int) (n & 1);
        }

        public bool ReadBool()
        {
            return ReadVarUlong() != 0;
        }

        public float ReadFloat()
        {
            var at = Take(4);
            // The lowest byte comes first (little-endian), whatever the byte order of the machine.
            return BitConverter.Int32BitsToSingle(buffer [at] | (buffer [at + 1] << 8) | (buffer [at + 2] << 16) | (buffer [at + 3] << 24));
        }

        public double ReadDouble()
        {
            var at = Take(8);
            long bits = 0;
            // The loop builds from the last byte back, so buffer[at] ends up as the lowest byte,
            // again little-endian.
            for (int i = 7; i >= 0; i--) {
                bits = (bits << 8) | buffer [at + i];
            }
            return BitConverter.Int64BitsToDouble(bits);
        }

        public string ReadString()
        {
            var length = ReadLength();
            // Take checks the length before decoding, so a string reaching past the message throws
            // instead of swallowing the next field.
            var at = Take(length);
            return Encoding.UTF8.GetString(buffer, at, length);
        }

        public byte[] ReadBytes()
        {
            var length = ReadLength();
            var bytes = new byte[length];
            Array.Copy(buffer, Take(length), bytes, 0, length);
            return bytes;
        }

        /// <summary>
        /// Reads a nested message of the given type within its length prefix.
        /// </summary>
        public ProtoItem ReadObject(Type type)
        {
            var length = ReadLength();
            var end = position + length;
            // Checking end against the container's limit keeps a nested length inside its parent.
            if (end > limit) {
                throw new EndOfStreamException("Message of " + length + " bytes runs past the end of its container");
            }
            var item = Create(type);
            var outerLimit = limit;
            var outerField = field;
            // With limit narrowed, ReadFieldHeader inside item.Read returns 0 at the nested
            // message's end.
            limit = end;
            item.Read(this);
            // Moving to end also steps over anything item.Read left unread.
            position = end;
            limit = outerLimit;
            // Putting back the outer field, with wire type String (how a nested message is
            // framed), lets NextIsSameField compare the next tag with this field.
            field = outerField;
            wireType = WireType.String;
            return item;
        }

        /// <summary>
        /// Reads this field and every field that directly follows it under the same number, as
        /// ProtoOutput writes a repeated field, into an array of the given element type.
        /// </summary>
        public Array ReadObjects(Type type)
        {
            var items = new List<object>();
            do {
                // The caller has already read the first tag; each element must carry its own
                // length prefix.
                items.Add(ReadObject(type));
            }
            while (NextIsSameField());
            return ToArray(items, type);
        }

        /// <summary>
        /// Reads a packed block: one length, then each element with its own length and no tag.
        /// </summary>
        public Array ReadPackedObjects(Type type)
        {
            var items = new List<object>();
            ReadPacked(() => items.Add(ReadObject(type)));
            return ToArray(items, type);
        }

        public string[] ReadStrings()
        {
            var items = new List<string>();
            do {
                items.Add(ReadString());
            }
            while (NextIsSameField());
            return items.ToArray();
        }

        public string[] ReadPackedStrings()
        {
            var items = new List<string>();
            ReadPacked(() => items.Add(ReadString()));
            return items.ToArray();
        }

        public uint[] ReadUints()
        {
            var items = new List<uint>();
            ReadRepeatedVarints(() => items.Add(ReadUint()));
            return items.ToArray();
        }

        public uint[] ReadPackedUints()
        {
            // Delegates to ReadUints, which already accepts both the packed and the one-per-field
            // forms.
            return ReadUints();
        }

        public int[] ReadInts()
        {
            var items = new List<int>();
            ReadRepeatedVarints(() => items.Add(ReadInt()));
            return items.ToArray();
        }

        /// <summary>
        /// Numbers come either one to a field or packed in one block; both forms are read.
        /// </summary>
        private void ReadRepeatedVarints(Action readOne)
        {
            do {
                // A String wire type on a numeric field marks a packed block; any other wire type
                // means a single number.
                if (wireType == WireType.String) {
                    ReadPacked(readOne);
                }
                else {
                    readOne();
                }
            }
            while (NextIsSameField());
        }

        private void ReadPacked(Action readOne)
        {
            var length = ReadLength();
            var end = position + length;
            if (end > limit) {
                throw new EndOfStreamException("Packed block of " + length + " bytes runs past the end of its container");
            }
            var outerLimit = limit;
            // Because limit equals end, an element that reaches past the block throws in Take
            // instead of running into the next field.
            limit = end;
            while (position < end) {
                // Each element is read as if it had wire type String, so object and string
                // elements need their own length, while numeric readers do not look at it.
                wireType = WireType.String;
                readOne();
            }
            limit = outerLimit;
        }

        private bool NextIsSameField()
        {
            if (position >= limit) {
                return false;
            }
            var start = position;
            var current = field;
            var currentType = wireType;
            var tag = ReadVarUlong();
            var nextType = (WireType) (int) (tag & 7);
            // The list continues only if the next tag has the same field number and either the
            // same wire type or String. For example, after field 3 read as a varint, tag 26 (field
            // 3, type 2) continues the list, but tag 32 (field 4) does not.
            if ((int) (tag >> 3) == current && (nextType == currentType || nextType == WireType.String)) {
                wireType = nextType;
                return true;
            }
            // Rewinds so that the caller's next ReadFieldHeader reads this tag again; field and
            // wireType are left unchanged.
            position = start;
            return false;
        }

        private static Array ToArray(List<object> items, Type type)
        {
            var array = Array.CreateInstance(type, items.Count);
            for (int i = 0; i < items.Count; i++) {
                array.SetValue(items [i], i);
            }
            return array;
        }

        private int ReadLength()
        {
            var length = ReadVarUlong();
            // Lengths above int.MaxValue are refused here, because the cast would turn them
            // negative.
            if (length > int.MaxValue) {
                throw new InvalidDataException("Length " + length + " is too long");
            }
            return (int) length;
        }

        /// <summary>
        /// Reserves count bytes and returns where they start, or throws when the message is shorter.
        /// </summary>
        private int Take(int count)
        {
            // A negative count also throws here.
            if (count < 0 || position + count > limit) {
                throw new EndOfStreamException("Field " + field + " needs " + count + " bytes but the message has " + (limit - position) + " left");
            }
            var at = position;
            position += count;
            return at;
        }

        private ulong ReadVarUlong()
        {
            ulong value = 0;
            // Each byte carries seven payload bits, with the high bit set on every byte but the
            // last, and ten bytes cover 64 bits. For example, bytes 0xAC 0x02 give 0x2C | (2 << 7)
            // = 300.
            for (int shift = 0; shift < 70; shift += 7) {
                var b = buffer [Take(1)];
                value |= (ulong) (b & 0x7F) << shift;
                if ((b & 0x80) == 0) {
                    return value;
                }
            }
            throw new InvalidDataException("Varint longer than ten bytes");
        }
    }
}

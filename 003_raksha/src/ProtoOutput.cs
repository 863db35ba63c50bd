/*
 * Serializes ProtoItem objects into protobuf-style bytes held in a growable byte list. Each public
 * Write overload first emits a tag, the field number shifted left three bits and ORed with a
 * WireType, then the value. A ProtoItem writes its own fields by calling these overloads back on
 * the same instance. Nested messages and packed string or message lists are written body first,
 * and their byte length is then inserted in front of the body. GetBytes copies out the result once
 * writing is done.
 */
using System;
using System.IO;
using System.Collections.Generic;

// ReSharper disable once CheckNamespace
namespace raksha
{
    public class ProtoOutput
    {
        /// <summary>
        /// Accumulates every byte written; length prefixes are inserted into it at earlier
        /// positions, which shifts the bytes after them.
        /// </summary>
        private List<byte> ioBuffer;

        public ProtoOutput(int estimateSize = 128)
        {
            this.ioBuffer = new List<byte>(estimateSize);
        }

        /// <summary>
        /// Creates a fresh output, lets the item write all its fields into it, and returns a copy
        /// of the bytes.
        /// </summary>
        public static byte[] ToBytes(ProtoItem obj, int estimateByteSize = 128)
        {
            ProtoOutput output = new ProtoOutput(estimateByteSize);
            obj.Write(output);

            return output.GetBytes();
        }

        public static void ToStream(ProtoItem obj, Stream stream, int estimateByteSize = 128)
        {
            // Serializes into a byte array first, then writes the whole array to the stream in one
            // call.
            byte[] buffer = ToBytes(obj);
            stream.Write(buffer, 0, buffer.Length);
        }

        public byte[] GetBytes()
        {
            return ioBuffer.ToArray();
        }

        /// <summary>
        /// Last five bytes of the ten-byte varint of any negative Int32 sign-extended to 64 bits:
        /// bits 35 through 62 are all ones, and bit 63 ends the varint.
        /// </summary>
        private static readonly byte[] NEGATIVE_VAR_INT_SUFFIX = {0xFF, 0xFF, 0xFF, 0xFF, 0x01};

        /// <summary>
        /// Writes all values under one length-delimited tag; a null or empty array still emits the
        /// tag with a zero length.
        /// </summary>
        public void WritePacked(UInt32 field, Int32[] value)
        {
            WriteVarUint((field << 3) | (UInt32) WireType.String);
            if (value == null || value.Length == 0) {
                WriteVarUint(0);
                return;
            }

            //write length in bytes
            UInt32 len = 0;
            // The size pass must agree byte for byte with the write pass below, including ten
            // bytes for each negative value, or the length prefix will not match the body.
            foreach (var i in value) {
                len += SizeCalculator.ComputeRawVarint32Size(i);
            }
            WriteVarUint(len);

            foreach (var i in value) {
                if (i >= 0) {
                    WriteVarUint((UInt32) i);
                }
                else {
                    WriteNegativeVarInt(i);
                }
            }
        }

        /// <summary>
        /// The tag's wire type is Varint (0), so the field number is only shifted. Negative values
        /// go out as ten bytes, the same as the value sign-extended to 64 bits; for example, -1
        /// becomes nine 0xFF bytes and then 0x01.
        /// </summary>
        public void Write(UInt32 field, Int32 value)
        {
            WriteVarUint(field << 3);
            if (value < 0) {
                WriteNegativeVarInt(value);
            }
            else {
                WriteVarUint((UInt32) value);
            }
        }

        /// <summary>
        /// Unpacked repeated form with one tag per element; a null or empty array writes nothing at
        /// all, unlike the packed overloads.
        /// </summary>
        public void Write(UInt32 field, Int32[] value)
        {
            if (value != null && value.Length > 0) {
                for (int i = 0, n = value.Length; i < n; i++) {
                    Write(field, value [i]);
                }
            }
        }

        /// <summary>
        /// Zigzag-encodes the value so small negatives stay short; for example, -1 becomes 1 and
        /// takes one byte instead of ten.
        /// </summary>
        public void WriteZ(UInt32 field, Int32 value)
        {
            WriteVarUint(field << 3);
            WriteVarUint(Zig(value));
        }

        public void WriteZ(UInt32 field, Int32[] value)
        {
            if (value != null && value.Length > 0) {
                for (int i = 0, n = value.Length; i < n; i++) {
                    WriteZ(field, value [i]);
                }
            }
        }

        public void Write(UInt32 field, UInt32 value)
        {
            WriteVarUint(field << 3);
            WriteVarUint(value);
        }

        public void Write(UInt32 field, UInt32[] value)
        {
            if (value != null && value.Length > 0) {
                for (int i = 0, n = value.Length; i < n; i++) {
                    Write(field, value [i]);
                }
            }
        }

        /// <summary>
        /// Unsigned values need no negative handling, so each element's size comes straight from
        /// its varint length.
        /// </summary>
        public void WritePacked(UInt32 field, UInt32[] value)
        {
            WriteVarUint((field << 3) | (UInt32) WireType.String);
            if (value == null || value.Length == 0) {
                WriteVarUint(0);
                return;
            }

            //write length in bytes
            UInt32 len = 0;
            foreach (var i in value) {
                len += SizeCalculator.ComputeRawVarint32Size(i);
            }
            WriteVarUint(len);

            foreach (var i in value) {
                WriteVarUint(i);
            }
        }

        /// <summary>
        /// Same scheme as the Int32 overload: non-negative values as plain varints, negatives as
        /// ten bytes of their two's-complement bits.
        /// </summary>
        public void Write(UInt32 field, Int64 value)
        {
            WriteVarUint(field << 3);
            if (value < 0) {
                WriteNegativeVarLong(value);
            }
            else {
                WriteVarUlong((UInt64) value);
            }
        }

        public void Write(UInt32 field, Int64[] value)
        {
            if (value != null && value.Length > 0) {
                for (int i = 0, n = value.Length; i < n; i++) {
                    Write(field, value [i]);
                }
            }
        }


        public void WritePacked(UInt32 field, Int64[] value)
        {
            WriteVarUint((field << 3) | (UInt32) WireType.String);
            if (value == null || value.Length == 0) {
                WriteVarUint(0);
                return;
            }

            //write length in bytes
            UInt32 len = 0;
            foreach (var i in value) {
                len += SizeCalculator.ComputeRawVarint64Size(i);
            }
            WriteVarUint(len);

            foreach (var i in value) {
                if (i < 0) {
                    WriteNegativeVarLong(i);
                }
                else {
                    WriteVarUlong((UInt64) i);
                }
            }
        }

        public void WriteZ(UInt32 field, Int64 value)
        {
            WriteVarUint(field << 3);
            WriteVarUlong(Zig(value));
        }

        public void WriteZ(UInt32 field, Int64[] value)
        {
            if (value != null && value.Length > 0) {
                for (int i = 0, n = value.Length; i < n; i++) {
                    WriteZ(field, value [i]);
                }
            }
        }

        /// <summary>
        /// Sizes are computed on the zigzagged values, which are the values actually written, so
        /// the prefix matches the body.
        /// </summary>
        public void WritePackedZ(UInt32 field, Int64[] value)
        {
            WriteVarUint((field << 3) | (UInt32) WireType.String);
            if (value == null || value.Length == 0) {
                WriteVarUint(0);
                return;
            }

            //write length in bytes
            UInt32 len = 0;
            foreach (var i in value) {
                len += SizeCalculator.ComputeRawVarint64Size(Zig(i));
            }
            WriteVarUint(len);

            foreach (var i in value) {
                WriteVarUlong(Zig(i));
            }
        }

        public void WritePackedZ(UInt32 field, Int32[] value)
        {
            WriteVarUint((field << 3) | (UInt32) WireType.String);
            if (value == null || value.Length == 0) {
                WriteVarUint(0);
                return;
            }

            //write length in bytes
            UInt32 len = 0;
            foreach (var i in value) {
                len += SizeCalculator.ComputeRawVarint32Size(Zig(i));
            }
            WriteVarUint(len);

            foreach (var i in value) {
                WriteVarUint(Zig(i));
            }
        }

        public void Write(UInt32 field, UInt64 value)
        {
            WriteVarUint(field << 3);
            WriteVarUlong(value);
        }

        public void Write(UInt32 field, UInt64[] value)
        {
            if (value != null && value.Length > 0) {
                for (int i = 0, n = value.Length; i < n; i++) {
                    Write(field, value [i]);
                }
            }
        }


        public void WritePacked(UInt32 field, UInt64[] value)
        {
            WriteVarUint((field << 3) | (UInt32) WireType.String);
            if (value == null || value.Length == 0) {
                WriteVarUint(0);
                return;
            }

            //write length in bytes
            UInt32 len = 0;
            foreach (var i in value) {
                len += SizeCalculator.ComputeRawVarint64Size(i);
            }
            WriteVarUint(len);

            foreach (var i in value) {
                WriteVarUlong(i);
            }
        }

        /// <summary>
        /// Fixed32 tag, then the float's IEEE bits taken through BitConverter and written low byte
        /// first by WriteInt32.
        /// </summary>
        public void Write(UInt32 field, float value)
        {
            WriteVarUint((field << 3) | (UInt32) WireType.Fixed32);
            byte[] buffer = BitConverter.GetBytes(value);
            WriteInt32(BitConverter.ToInt32(buffer, 0));
        }

        public void Write(UInt32 field, float[] value)
        {
            if (value != null && value.Length > 0) {
                for (int i = 0, n = value.Length; i < n; i++) {
                    Write(field, value [i]);
                }
            }
        }


        public void WritePacked(UInt32 field, float[] value)
        {
            WriteVarUint((field << 3) | (UInt32) WireType.String);
            if (value == null || value.Length == 0) {
                WriteVarUint(0);
                return;
            }

            // Floats are fixed width, so the packed length is four bytes per element with no size
            // pass; for example, three floats give 12.
            UInt32 len = 4 * (UInt32) value.Length;
            WriteVarUint(len);

            foreach (var i in value) {
                byte[] buffer = BitConverter.GetBytes(i);
                WriteInt32(BitConverter.ToInt32(buffer, 0));
            }
        }

        public void Write(UInt32 field, double value)
        {
            WriteVarUint((field << 3) | (UInt32) WireType.Fixed64);
            byte[] buffer = BitConverter.GetBytes(value);
            WriteInt64(BitConverter.ToInt64(buffer, 0));
        }

        public void Write(UInt32 field, double[] value)
        {
            if (value != null && value.Length > 0) {
                for (int i = 0, n = value.Length; i < n; i++) {
                    Write(field, value [i]);
                }
            }
        }


        public void WritePacked(UInt32 field, double[] value)
        {
            WriteVarUint((field << 3) | (UInt32) WireType.String);
            if (value == null || value.Length == 0) {
                WriteVarUint(0);
                return;
            }

            // Eight bytes per double; two doubles give a length of 16.
            UInt32 len = 8 * (UInt32) value.Length;
            WriteVarUint(len);

            foreach (var i in value) {
                byte[] buffer = BitConverter.GetBytes(i);
                WriteInt64(BitConverter.ToInt64(buffer, 0));
            }
        }

        /// <summary>
        /// One UTF-8 encoder shared by every instance for string fields.
        /// </summary>
        private static readonly System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();

        /// <summary>
        /// The length is the UTF-8 byte count, not the character count, so a string with multi-byte
        /// characters gets a prefix larger than its Length. Null and empty strings both emit the
        /// tag with length zero.
        /// </summary>
        public void Write(UInt32 field, string value)
        {
            WriteVarUint((field << 3) | (UInt32) WireType.String);
            if (value == null || value.Length == 0) {
                WriteVarUint(0);
                return;
            }

            var bytes = encoding.GetBytes(value);
            WriteVarUint((UInt32) bytes.Length);
            ioBuffer.AddRange(bytes);
        }

        /// <summary>
        /// Null elements are skipped rather than written as empty strings, so fewer fields can be
        /// emitted than the array has elements.
        /// </summary>
        public void Write(UInt32 field, string[] value)
        {
            if (value != null && value.Length > 0) {
                foreach (var i in value) {
                    if (i != null) {
                        Write(field, i);
                    }
                }
            }
        }

        public void WritePacked(UInt32 field, string[] value)
        {
            WriteVarUint((field << 3) | (UInt32) WireType.String);
            if (value == null || value.Length == 0) {
                WriteVarUint(0);
                return;
            }

            //write length in bytes
            UInt32 len = 0;
            // Each string is written with its own length prefix; the byte count of that whole run
            // is then inserted at the saved position, right after the tag.
            var oldLen = ioBuffer.Count;
            for (int i = 0, n = value.Length; i < n; i++) {
                var bytes = encoding.GetBytes(value [i]);
                WriteVarUint((UInt32) bytes.Length);
                ioBuffer.AddRange(bytes);
            }

            len = (UInt32) (ioBuffer.Count - oldLen);
            InsertVarUint(len, oldLen);
        }

        public void WritePacked(UInt32 field, ProtoItem[] value)
        {
            WriteVarUint((field << 3) | (UInt32) WireType.String);
            if (value == null || value.Length == 0) {
                WriteVarUint(0);
                return;
            }

            //write length in bytes
            UInt32 len = 0;
            // Each item is written without a tag but with its own inserted length prefix, then the
            // length of the whole run is inserted before it, giving two levels of prefixes.
            var oldLen = ioBuffer.Count;
            for (int i = 0, n = value.Length; i < n; i++) {
                Write(field, value [i], false);
            }

            len = (UInt32) (ioBuffer.Count - oldLen);
            InsertVarUint(len, oldLen);
        }

        /// <summary>
        /// Raw bytes are copied as they are after their count; null and empty both give length
        /// zero.
        /// </summary>
        public void Write(UInt32 field, byte[] value)
        {
            WriteVarUint((field << 3) | (UInt32) WireType.String);
            if (value == null || value.Length == 0) {
                WriteVarUint(0);
            }
            else {
                WriteVarUint((UInt32) value.Length);
                ioBuffer.AddRange(value);
            }
        }

    #region bool
        /// <summary>
        /// The value byte, 1 or 0, is itself a valid one-byte varint, so no encoding step is
        /// needed.
        /// </summary>
        public void Write(UInt32 field, bool value)
        {
            WriteVarUint((field << 3));
            ioBuffer.Add(value ? (byte) 1 : (byte) 0);
        }

        public void Write(UInt32 field, bool[] value)
        {
            if (value != null && value.Length > 0) {
                for (int i = 0, n = value.Length; i < n; i++) {
                    Write(field, value [i]);
                }
            }
        }


        public void WritePacked(UInt32 field, bool[] value)
        {
            WriteVarUint((field << 3) | (UInt32) WireType.String);
            if (value == null || value.Length == 0) {
                WriteVarUint(0);
                return;
            }

            //write length, 1 byte per bool value
            UInt32 len = (UInt32) value.Length;
            WriteVarUint(len);

            foreach (var b in value) {
                ioBuffer.Add(b ? (byte) 1 : (byte) 0);
            }
        }
    #endregion

    #region ProtoItem
        /// <summary>
        /// The body is written first through the item's own Write, then its byte length is inserted
        /// at the position saved before it, between tag and body. The packed message writer passes
        /// writeTag false and supplies one outer tag itself. A null item writes a zero length, so
        /// the field is still present as an empty body.
        /// </summary>
        public void Write(UInt32 field, ProtoItem value, bool writeTag = true)
        {
            if (writeTag) {
                WriteVarUint((field << 3) | (UInt32) WireType.String);
            }

            if (value != null) {
                var oldLen = ioBuffer.Count;
                value.Write(this);
                InsertVarUint((uint) (ioBuffer.Count - oldLen), oldLen);
            }
            else {
                WriteVarUint(0);
            }
        }

        /// <summary>
        /// Inserts varint bytes at index, moving index forward so they stay in order, then clears
        /// the continuation bit on the last inserted byte. Example: 300 gives 0xAC then 0x02 before
        /// the body. Each insertion shifts every later byte, so the cost grows with the body size.
        /// </summary>
        private void InsertVarUint(UInt32 value, int index)
        {
            UInt32 n = value;
            do {
                ioBuffer.Insert(index, (byte) ((n & 0x7F) | 0x80));
                index++;
                n = n >> 7;
            }
            while (n != 0);
            ioBuffer [index - 1] &= (byte) 0x7F;
        }

        public void Write(UInt32 field, ProtoItem[] value)
        {
            if (value != null && value.Length > 0) {
                for (int i = 0, n = value.Length; i < n; i++) {
                    Write(field, value [i]);
                }
            }
        }
    #endregion

        /// <summary>
        /// Appends seven bits at a time, lowest first, with the high bit set on each byte; the do
        /// loop emits one byte even for zero, and the last byte's high bit is cleared afterwards.
        /// Example: 1 gives 0x01, and 128 gives 0x80 0x01.
        /// </summary>
        private void WriteVarUint(UInt32 value)
        {
            UInt32 n = value;
            do {
                ioBuffer.Add((byte) ((n & 0x7F) | 0x80));
                n = n >> 7;
            }
            while (n != 0);
            ioBuffer [ioBuffer.Count - 1] &= (byte) 0x7F;
        }

        /// <summary>
        /// Writes the low 35 bits of the arithmetic-shifted value as five continuation bytes, whose
        /// upper bits already carry the sign ones, then the fixed suffix for bits 35 to 63.
        /// </summary>
        private void WriteNegativeVarInt(Int32 value)
        {
            ioBuffer.Add((byte) (value | 0x80));
            ioBuffer.Add((byte) ((value >> 7) | 0x80));
            ioBuffer.Add((byte) ((value >> 14) | 0x80));
            ioBuffer.Add((byte) ((value >> 21) | 0x80));
            ioBuffer.Add((byte) ((value >> 28) | 0x80));
            ioBuffer.AddRange(NEGATIVE_VAR_INT_SUFFIX);
        }

        /// <summary>
        /// Same seven-bit loop as WriteVarUint over 64 bits, giving up to ten bytes.
        /// </summary>
        private void WriteVarUlong(UInt64 value)
        {
            UInt64 n = value;
            int i = 0;
            do {
                ioBuffer.Add((byte) ((n & 0x7FuL) | 0x80));
                i++;
                n = n >> 7;
            }
            while (n != 0uL);
            ioBuffer [ioBuffer.Count - 1] &= (byte) (0x7F);
        }

        /// <summary>
        /// A negative Int64 always has bit 63 set, so its varint is always ten bytes: nine
        /// continuation bytes of shifted bits and a final 0x01 holding bit 63.
        /// </summary>
        private void WriteNegativeVarLong(Int64 value)
        {
            ioBuffer.Add((byte) (value | 0x80));
            ioBuffer.Add((byte) ((value >> 7) | 0x80));
            ioBuffer.Add((byte) ((value >> 14) | 0x80));
            ioBuffer.Add((byte) ((value >> 21) | 0x80));
            ioBuffer.Add((byte) ((value >> 28) | 0x80));
            ioBuffer.Add((byte) ((value >> 35) | 0x80));
            ioBuffer.Add((byte) ((value >> 42) | 0x80));
            ioBuffer.Add((byte) ((value >> 49) | 0x80));
            ioBuffer.Add((byte) ((value >> 56) | 0x80));
            ioBuffer.Add((byte) 0x01);
        }

        /// <summary>
        /// Little-endian byte order regardless of platform, as the fixed-width wire types require.
        /// </summary>
        private void WriteInt32(Int32 value)
        {
            ioBuffer.Add((byte) (value));
            ioBuffer.Add((byte) (value >> 8));
            ioBuffer.Add((byte) (value >> 16));
            ioBuffer.Add((byte) (value >> 24));
        }

        private void WriteInt64(Int64 value)
        {
            ioBuffer.Add((byte) (value));
            ioBuffer.Add((byte) (value >> 8));
            ioBuffer.Add((byte) (value >> 16));
            ioBuffer.Add((byte) (value >> 24));
            ioBuffer.Add((byte) (value >> 32));
            ioBuffer.Add((byte) (value >> 40));
            ioBuffer.Add((byte) (value >> 48));
            ioBuffer.Add((byte) (value >> 56));
        }

        /// <summary>
        /// Zigzag: shifting left and XORing with the sign spread to all bits maps 0, -1, 1, -2 to
        /// 0, 1, 2, 3.
        /// </summary>
        private static UInt32 Zig(Int32 value)
        {
            return (UInt32) ((value << 1) ^ (value >> 31));
        }


        private static UInt64 Zig(Int64 value)
        {
            return (UInt64) ((value << 1) ^ (value >> 63));
        }

        /// <summary>
        /// Stored as whole milliseconds through the Int64 overload; the cast drops any fraction, so
        /// 1.9 ms is written as 1.
        /// </summary>
        public void Write(UInt32 field, System.TimeSpan duration)
        {
            Write(field, (Int64) duration.TotalMilliseconds);
        }
    }
}

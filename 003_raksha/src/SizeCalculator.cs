/*
 * Computes how many bytes the varint encoding in ProtoOutput takes for a value, so packed fields
 * can write their length prefix before the elements. Each check masks off the low 7k bits and
 * returns k when nothing above them is set.
 */
using System;

// ReSharper disable once CheckNamespace
namespace raksha
{
    public class SizeCalculator
    {
        /// <summary>
        /// Example: 300 has bits above bit 7, so the first test fails, but none above bit 14, so it
        /// takes 2 bytes. A value with bit 63 set needs the tenth byte.
        /// </summary>
        public static UInt32 ComputeRawVarint64Size(UInt64 value)
        {
            if ((value & (0xffffffffffffffffUL << 7)) == 0) {
                return 1;
            }
            if ((value & (0xffffffffffffffffUL << 14)) == 0) {
                return 2;
            }
            if ((value & (0xffffffffffffffffUL << 21)) == 0) {
                return 3;
            }
            if ((value & (0xffffffffffffffffUL << 28)) == 0) {
                return 4;
            }
            if ((value & (0xffffffffffffffffUL << 35)) == 0) {
                return 5;
            }
            if ((value & (0xffffffffffffffffUL << 42)) == 0) {
                return 6;
            }
            if ((value & (0xffffffffffffffffUL << 49)) == 0) {
                return 7;
            }
            if ((value & (0xffffffffffffffffUL << 56)) == 0) {
                return 8;
            }
            if ((value & (0xffffffffffffffffUL << 63)) == 0) {
                return 9;
            }
            return 10;
        }

        /// <summary>
        /// Negative values are written as 64-bit two's complement with bit 63 set, so they always
        /// take 10 bytes.
        /// </summary>
        public static UInt32 ComputeRawVarint64Size(Int64 svalue)
        {
            if (svalue < 0) {
                return 10;
            }
            UInt64 value = (UInt64) svalue;
            if ((value & (0xffffffffffffffffUL << 7)) == 0) {
                return 1;
            }
            if ((value & (0xffffffffffffffffUL << 14)) == 0) {
                return 2;
            }
            if ((value & (0xffffffffffffffffUL << 21)) == 0) {
                return 3;
            }
            if ((value & (0xffffffffffffffffUL << 28)) == 0) {
                return 4;
            }
            if ((value & (0xffffffffffffffffUL << 35)) == 0) {
                return 5;
            }
            if ((value & (0xffffffffffffffffUL << 42)) == 0) {
                return 6;
            }
            if ((value & (0xffffffffffffffffUL << 49)) == 0) {
                return 7;
            }
            if ((value & (0xffffffffffffffffUL << 56)) == 0) {
                return 8;
            }
            if ((value & (0xffffffffffffffffUL << 63)) == 0) {
                return 9;
            }
            return 10;
        }


        /// <summary>
        /// A 32-bit value needs at most 5 bytes, since four bytes carry only 28 bits.
        /// </summary>
        public static UInt32 ComputeRawVarint32Size(UInt32 value)
        {
            if ((value & (0xffffffff << 7)) == 0)
                return 1;
            if ((value & (0xffffffff << 14)) == 0)
                return 2;
            if ((value & (0xffffffff << 21)) == 0)
                return 3;
            if ((value & (0xffffffff << 28)) == 0)
                return 4;
            return 5;
        }

        public static UInt32 ComputeRawVarint32Size(Int32 value)
        {
            // Negatives return 10, not 5, because ProtoOutput writes them sign-extended to 64
            // bits; the packed Int32 writer relies on this to match its body.
            if (value < 0) {
                return 10;
            }
            if ((value & (0xffffffff << 7)) == 0)
                return 1;
            if ((value & (0xffffffff << 14)) == 0)
                return 2;
            if ((value & (0xffffffff << 21)) == 0)
                return 3;
            if ((value & (0xffffffff << 28)) == 0)
                return 4;
            return 5;
        }
    }
}

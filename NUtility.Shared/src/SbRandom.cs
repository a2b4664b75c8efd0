/*
 * Fast pseudo-random generator with four 32-bit state words, advanced by an xorshift step in
 * NextUInt. Every other method draws one or more values from NextUInt, so each call moves the same
 * state forward, and results depend on call order. The default constructor seeds from
 * Environment.TickCount. The int constructor sets only the first word and uses fixed values for
 * the other three. Instances share nothing and take no locks, so one instance must not be used
 * from several threads at once.
 */
using System;

namespace NUtility.Shared
{
    /// <summary>
    ///     This RNG is fast, but not crypto safe.
    /// </summary>
    public class SbRandom
    {
        private const int RAND_MAX = 2147483647;
        private const int RAND_HALF = RAND_MAX / 2;

        private uint _x;
        private uint _y;
        private uint _z;
        private uint _w;

        public SbRandom() : this(Environment.TickCount)
        {
        }

        /// <summary>
        /// The int seed is reinterpreted as uint, so a negative seed wraps; for example, -1 becomes
        /// 4294967295.
        /// </summary>
        public SbRandom(int seed) : this((uint)seed, 362436069u, 521288629u, 88675123u)
        {
        }

        /// <summary>
        /// The four words must not all be zero, because the xorshift step maps an all-zero state to
        /// itself and would return 0 forever.
        /// </summary>
        public SbRandom(uint seed1, uint seed2, uint seed3, uint seed4)
        {
            _x = seed1;
            _y = seed2;
            _z = seed3;
            _w = seed4;
        }

        /// <summary>
        ///  Bounds: [0, 4294967295]
        /// </summary>
        public uint NextUInt()
        {
            // t mixes the oldest word. The words then move down one place, and the new _w is both
            // stored and returned.
            uint t = _x ^ (_x << 11);
            _x = _y;
            _y = _z;
            _z = _w;
            return _w = _w ^ (_w >> 19) ^ t ^ (t >> 8);
        }

        /// <summary>
        /// Bounds: [0, 2147483647]
        /// </summary>
        public int Next()
        {
            // Values of 2^31 and above become negative when cast to int. Int32.MinValue is mapped
            // to 0 because negating it would overflow.
            int value = (int)NextUInt();
            if (value == Int32.MinValue)
            {
                return 0;
            }
            // Branch-free absolute value. For a negative value, value >> 31 is -1, so the
            // expression becomes ~(value - 1), which equals -value. For example, NextUInt
            // 4294967295 gives -1, which becomes 1. Non-negative values pass through unchanged.
            return (value + (value >> 31)) ^ (value >> 31);
        }

        public bool NextBool()
        {
            // RAND_HALF is 1073741823, so true comes from values below it out of [0, 2147483647].
            return Next() < RAND_HALF;
        }

        /// <summary>
        ///  Bounds: [0, max)
        /// </summary>
        public int Next(int max)
        {
            int value = Next();
            // Rejection sampling: values at or above the largest multiple of max are drawn again,
            // so the modulo below hits each residue equally often. For max 10, 2147483647 % 10 is
            // 7, so values 2147483640 and above are redrawn. max must be above zero; 0 throws
            // DivideByZeroException at the modulo.
            while (value >= (RAND_MAX - (RAND_MAX % max)))
            {
                value = Next();
            }
            return value % max;
        }

        /// <summary>
        ///  Bounds: [min, max)   
        /// </summary>
        public int Next(int min, int max)
        {
            // max - min must be positive. For example, min 5 and max 8 call Next(3), which returns
            // 0 to 2, giving 5 to 7.
            return min + Next(max - min);
        }

        public ulong NextULong()
        {
            // C# evaluates operands left to right, so the first draw fills the high 32 bits and
            // the second fills the low 32 bits.
            return (((ulong)NextUInt()) << 32) | NextUInt();
        }

        public long NextLong()
        {
            // The same 64 bits as NextULong, read as a signed value. A first draw with its top bit
            // set makes the result negative, so the full long range can occur.
            return (((long)NextUInt()) << 32) | NextUInt();
        }

        public void NextBytes(byte[] buffer)
        {
            int p = 0;
            uint u;
            // Each draw fills four bytes, low byte first. Any remaining 1 to 3 bytes take the low
            // bytes of one more draw. For a length of 6, the first draw fills bytes 0 to 3, and
            // the second fills bytes 4 and 5. An empty buffer returns at the check below without
            // advancing the state.
            while (p + 4 <= buffer.Length)
            {
                u = NextUInt();
                buffer[p++] = (byte)u;
                buffer[p++] = (byte)(u >> 8);
                buffer[p++] = (byte)(u >> 16);
                buffer[p++] = (byte)(u >> 24);
            }

            if (p >= buffer.Length)
            {
                return;
            }

            u = NextUInt();
            buffer[p++] = (byte)u;
            if (p >= buffer.Length)
            {
                return;
            }

            buffer[p++] = (byte)(u >> 8);
            if (p >= buffer.Length)
            {
                return;
            }

            buffer[p] = (byte)(u >> 16);
        }

        public double NextPositiveDouble()
        {
            uint a = NextUInt();
            uint b = NextUInt();

            // Divides a*4096 + b by 4194304. a = 1 and b = 0 give 0.0009765625. With both draws at
            // 4294967295, the result is just under 4195328, so the value is non-negative but not
            // limited to below 1.
            return (a * 4096d + b) / (2097152d * 2.0);
        }

        /// <summary>
        ///     Bounds: [0, 1.0]
        /// </summary>
        public float NextFloat()
        {
            uint nextUInt = NextUInt();
            // Dividing by 2^32 keeps the double below 1. The float cast can round values near the
            // top up to 1.0f, because float has fewer mantissa bits. That is why 1.0 is included
            // in the bounds.
            double result = nextUInt / (4294967295.0 + 1);
            return (float)result;
        }
    }
}

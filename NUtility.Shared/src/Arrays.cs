/*
 * Provides two small helpers: a lazy concatenation of up to six sequences, and an integer hash of
 * a byte array.
 */
using System.Collections.Generic;

namespace NUtility.Shared
{
    public static class Arrays
    {
        /// <summary>
        /// As an iterator, this method runs no code until the result is enumerated, and then it
        /// walks the sequences in order from a to f. Null values for b through f are skipped, but a
        /// null a throws only when enumeration starts, not at the call.
        /// </summary>
        public static IEnumerable<T> Merge<T>(IEnumerable<T> a, IEnumerable<T> b = null, IEnumerable<T> c = null,
            IEnumerable<T> d = null, IEnumerable<T> e = null, IEnumerable<T> f = null)
        {
            foreach (var o in a)
                yield return o;

            if (b != null)
                foreach (var o in b)
                    yield return o;

            if (c != null)
                foreach (var o in c)
                    yield return o;

            if (d != null)
                foreach (var o in d)
                    yield return o;

            if (e != null)
                foreach (var o in e)
                    yield return o;

            if (f != null)
                foreach (var o in f)
                    yield return o;
        }

        /// <summary>Quick FNV1a hash with some extra bit mixing.</summary>
        public static int ComputeHash(params byte[] data)
        {
            // FNV1a offset
            var hash = -2128831035;
            // Each byte is XORed into the hash and then multiplied by the FNV prime. The product
            // wraps around in int arithmetic, which is unchecked by default, so large intermediate
            // values never throw.
            for (var i = 0; i < data.Length; i++)
            {
                // Simplified, XOR and prime only.
                hash = (hash ^ data[i]) * 16777619;
            }
            
            // Extra bit mixing.
            hash += hash << 13;
            // A right shift on an int is arithmetic, so a negative hash keeps its sign bits. These
            // shifts fold changes in the high bits down into the low bits.
            hash ^= hash >> 7;
            hash += hash << 3;
            hash ^= hash >> 17;
            hash += hash << 5;

            // Empty input, including a call with no arguments, returns the mixed offset constant,
            // so all such calls hash to the same value.
            return hash;
        }
    }
}

/*
 * Reversibly shifts ASCII text by a position-dependent offset and pads it with random bytes. Begin
 * subtracts seed + i from each byte and appends pad random bytes. End drops the last pad bytes and
 * adds the same offsets back, so both calls need the same pad and seed. Byte arithmetic wraps in
 * both directions.
 */
using System;

namespace NUtility.Shared
{
    public static class NXor
    {
        public static byte[] Begin(string s, int pad, int seed)
        {
            if (String.IsNullOrEmpty(s)) return new byte[0];
            var data = System.Text.Encoding.ASCII.GetBytes(s);
            for (int i = 0; i < data.Length; i++)
                data[i] -= (byte)(seed + i);
            var ret = new byte[pad + data.Length];
            RNG.R.NextBytes(ret);
            Array.Copy(data, ret, data.Length);
            return ret;
        }

        public static string End(byte[] sb, int pad, int seed)
        {
            if (sb == null || sb.Length == 0) return "";
            var data = new byte[sb.Length - pad];
            Array.Copy(sb, data, data.Length);
            for (int i = 0; i < data.Length; i++)
            {
                data[i] += (byte)(seed + i);
            }
            return System.Text.Encoding.ASCII.GetString(data);
        }
    }
}

/*
 * Shared stack of StringBuilder instances for reuse, guarded by a lock. Pop hands out a pooled
 * builder when one is available, and Recycle clears a builder and puts it back. Builders with
 * capacity above 600 are never pooled, and requests above 600 always get a new builder. The stack
 * holds at most 128 builders; extra recycled builders are dropped.
 */
using System.Collections.Generic;
using System.Text;

namespace NUtility.Shared
{
    public static class StringBuilderPool
    {
        private static readonly Stack<StringBuilder> _pool = new Stack<StringBuilder>();
        private const int _capacityMax = 600;
        private const int _poolMax = 128;

        public static void Recycle(this StringBuilder sb)
        {
            // The capacity check comes before clearing, so oversized builders are left untouched
            // and simply not kept.
            if (sb.Capacity > _capacityMax)
            {
                return;
            }
            
            // Clearing happens outside the lock. Once Recycle returns, the caller must not touch
            // sb again, because another thread may already have popped it.
            sb.Length = 0;

            lock (_pool)
            {
                if (_pool.Count < _poolMax)
                {
                    _pool.Push(sb);
                }
            }
        }

        public static StringBuilder Pop(int capacity = 256)
        {
            if (capacity > _capacityMax)
            {
                return new StringBuilder(capacity);
            }

            StringBuilder sb = null;
            lock (_pool)
            {
                if (_pool.Count > 0)
                {
                    sb = _pool.Pop();
                }
            }

            if (sb == null)
            {
                return new StringBuilder(capacity);
            }

            // Pooled builders already have Length 0 from Recycle; this only grows the capacity to
            // the requested size when needed.
            sb.EnsureCapacity(capacity);
            return sb;
        }
    }
}

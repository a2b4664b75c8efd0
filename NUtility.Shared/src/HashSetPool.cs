using System.Collections.Generic;

namespace NUtility.Shared
{
    /// <summary>
    /// Yanks a HashSet<TObjType> out of the pool for us to use.
    /// </summary>
    public class HashSetPool<TObjType>
    {
        /// <summary>
        /// Sets returned by Recycle are stacked here and handed out last-in, first-out; every
        /// access goes through a lock on this stack.
        /// </summary>
        readonly Stack<HashSet<TObjType>> _stack = new Stack<HashSet<TObjType>>();

        /// <summary>
        /// Pulls a HashSet from the cache if one is available or returns a new one if one is not available.
        /// </summary>
        public HashSet<TObjType> Pop()
        {
            HashSet<TObjType> output;
            lock(_stack) // Find storage target from pool
            {
                if (_stack.Count > 0)
                    output = _stack.Pop();
                else return new HashSet<TObjType>();
            }
            return output;
        }

        /// <summary>
        /// Clears the HashSet, trimming it if it's too large, and puts it back in the cache to be reused at a later time.
        /// </summary>
        public void Recycle(HashSet<TObjType> value)
        {
            // Null is ignored, so callers may recycle without checking.
            if (value == null) return;
            lock(_stack)
            {
                // At 1024 pooled sets the value is dropped uncleared and left to the garbage
                // collector.
                if (_stack.Count >= 1024) return; // Too many on stack already

                if (value.Count > 0) // Erase previous data
                {
                    // Sets that held more than 107 items are trimmed after clearing so a rare
                    // large set does not keep its big capacity in the pool.
                    if (value.Count > 107)
                    {
                        value.Clear();
                        value.TrimExcess();
                    }
                    else
                    {
                        value.Clear();
                    }
                }
                _stack.Push(value); // Put into pool
            }
        }
    }
}

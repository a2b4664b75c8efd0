/*
 * Generic set of pit objects that keeps both a hash set for membership tests and a list for
 * insertion order, with a capacity that either rejects new entries or evicts the oldest. Add and
 * Remove keep the two collections in step, so Count, Contains and Values all agree.
 */
namespace ThePit.Logic
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using NUtility;

    /// <summary>
    /// The hash set and list must always hold the same elements; only Add and Remove touch them.
    /// </summary>
    public class PitObjectContainer<T> where T : PitObject
    {
        private readonly HashSet<T> _hash = new HashSet<T>();

        private readonly List<T> _list = new List<T>();

        private readonly int _defaultMax;

        public readonly bool PurgeOldOverMax;

        public int Count
        {
            get
            {
                return this._hash.Count;
            }
        }
        public bool IsFull
        {
            get
            {
                return this._hash.Count >= this.Max;
            }
        }

        /// <summary>
        /// Virtual, so a subclass can replace the cap while IsFull and Add use the override.
        /// </summary>
        public virtual int Max
        {
            get
            {
                return this._defaultMax;
            }
        }

        public IEnumerable<T> Values
        {
            get
            {
                return this._list;
            }
        }
        #region Constructors (1)

        public PitObjectContainer(int defaultMax, bool purgeOldOverMax)
        {
            this._defaultMax = defaultMax;
            this.PurgeOldOverMax = purgeOldOverMax;
        }

        #endregion Constructors

        #region Methods (3)

        // Public Methods (3) 

        public bool Contains(T value)
        {
            return this._hash.Contains(value);
        }

        public bool Add(T value)
        {
            if (value == null)
                return false;

            // table is full and growing is disabled
            if (this._hash.Count >= this.Max && !this.PurgeOldOverMax)
                return false;

            // Duplicates are refused here, before any eviction happens.
            if (!this._hash.Add(value))
                return false;

            // With purging on, a Max of 2 holding A and B: adding C makes the hash count 3, A is
            // evicted, then C is appended, leaving B and C.
            if (this._hash.Count > this.Max && this.PurgeOldOverMax)
                this.Remove(this._list[0]);

            this._list.Add(value);
            return true;
        }
        public bool Remove(T value)
        {
            if (value == null)
                return false;

            if (!this._hash.Remove(value))
                return false;

            // List removal is linear in the number of items.
            this._list.Remove(value);
            return true;
        }

        #endregion Methods
    }
}

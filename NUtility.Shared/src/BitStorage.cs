/*
 * Keeps a fixed-size set of flags that can be read and set by index and saved or loaded as Base64
 * text. The size is rounded up to whole bytes. The Base64 text and the count of set bits are both
 * computed lazily and cached, and each change goes through OnChanged, which drops both caches.
 */
using System;
using System.Collections;

namespace NUtility.Shared
{
    public class BitStorage
    {
        /// <summary>
        /// int.MinValue marks the count as not yet computed, and any non-negative value is the
        /// cached result.
        /// </summary>
        private int _trueCount = int.MinValue;
        public int TrueCount
        {
            get
            {
                if (_trueCount >= 0)
                    return _trueCount;
                _trueCount = 0;
                for (var n = 0; n < Size; n++)
                {
                    if (_bits[n])
                        _trueCount++;
                }

                return _trueCount;
            }
        }

        public readonly int Size;
        public readonly int ExpectedBytes;

        private BitArray _bits;

        private string _dbString;

        public string DbString
        {
            get
            {
                if (_dbString != null)
                    return _dbString;
                var debug = new byte[ExpectedBytes];
                // BitArray.CopyTo places bit 0 in the lowest bit of byte 0, and the setter's
                // BitArray constructor reads bytes in the same layout, so the text round-trips.
                _bits.CopyTo(debug, 0);
                _dbString = Convert.ToBase64String(debug);
                return _dbString;
            }
            set
            {
                var data = Convert.FromBase64String(value);
                // Decoded data of any other length throws instead of resizing, so text saved from
                // a storage of a different size cannot be loaded.
                if (data.Length != ExpectedBytes)
                    throw new Exception("Unexpected byte array length: " + data.Length + " vs " + ExpectedBytes);
                _bits = new BitArray(data);
                OnChanged();
            }
        }

        public BitStorage(int size)
        {
            if (size <= 0)
                throw new ArgumentOutOfRangeException("size");

            // Example: size 10 becomes 16, which gives 2 bytes. Indexes 10 to 15 are then valid
            // and count toward Size.
            if (size%8 != 0)
                size += 8 - size%8;

            Size = size;
            ExpectedBytes = size/8;
            _bits = new BitArray(size);
        }

        public bool Get(int index)
        {
            return _bits[index];
        }

        /// <summary>
        /// Returns whether the bit actually changed. Writing the same value again leaves both
        /// caches intact.
        /// </summary>
        public bool Set(int index, bool value)
        {
            if (_bits[index] == value)
                return false;

            _bits[index] = value;
            OnChanged();
            return true;
        }

        /// <summary>
        /// An override must call the base method, or the cached text and count will go stale after
        /// a change.
        /// </summary>
        protected virtual void OnChanged()
        {
            _dbString = null;
            _trueCount = int.MinValue;
        }
    }
}

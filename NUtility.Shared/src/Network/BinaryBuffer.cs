/*
 * Reads and writes primitive values, ASCII strings and length-prefixed arrays in a caller-supplied
 * byte array, using one cursor, _index, for both directions. Every Write stores its value at the
 * cursor and advances it by the value's size, and each Get reads at the cursor and advances it the
 * same way. Values must therefore be read back in the order and types they were written.
 * Multi-byte numbers are little-endian. Nothing grows the array or checks space first, so reading
 * or writing past its end throws.
 */
namespace NUtility.Shared.Network
{
    using System;
    using System.Text;

    public class BinaryBuffer : IBinaryBuffer
    {
        static readonly Encoding ASCII = Encoding.ASCII;

        /// <summary>
        /// Position of the next read or write; after writing from zero it also equals the number of
        /// bytes written.
        /// </summary>
        protected int _index = 0;
        /// <summary>
        /// Held by reference: the array passed in is the one written to, and Array returns it
        /// directly.
        /// </summary>
        protected byte[] _array;

        #region Readonly Properties

        public bool HasData
        {
            get
            {
                // True only while the cursor is before the last byte. For a 10-byte array it holds
                // for indexes 0 through 8 and is false at 9, where one byte still remains.
                return _index < _array.Length - 1;
            }
        }

        public int DataLength
        {
            get
            {
                return _index;
            }
        }

        public byte[] Array
        {
            get
            {
                return _array;
            }
        }

        #endregion

        #region Constructors

        public BinaryBuffer(byte[] array)
        {
            _array = array;
        }

        /// <summary>
        /// Capacities of 2 or less become 2; for example, 0 gives a 2-byte array.
        /// </summary>
        public BinaryBuffer(int initialCapacity) : this(new byte[initialCapacity <= 2 ? 2 : initialCapacity])
        {
        }

        /// <summary>
        /// Leaves the array null, so Set must be called before any read or write.
        /// </summary>
        public BinaryBuffer()
        {
        }

        #endregion

        #region Methods
        public void Set(byte[] array)
        {
            _array = array;
            _index = 0;
        }

        /// <summary>
        /// Continues reading or writing from the given offset in the new array.
        /// </summary>
        public void Set(byte[] array, int index)
        {
            _array = array;
            _index = index;
        }

        /// <summary>
        /// Writes one byte at an absolute position without moving the cursor, so a byte already
        /// written can be overwritten later.
        /// </summary>
        public void SetByte(int index, byte value)
        {
            _array[index] = value;
        }
        public void SetIndex(int index)
        {
            _index = index;
        }

     

        #region Writing
        public void Write(bool value)
        {
            // True is stored as 0xff. GetBool treats only 0xff as true, so any other byte, such as
            // 1, reads back as false.
            _array[_index] = value ? (byte)0xff : (byte)0;
            _index++;
        }
        /// <summary>
        /// Stores the element count as an int, then each element as four bytes; GetIntArray reads
        /// the same layout.
        /// </summary>
        public void Write(int[] ints)
        {
            Write(ints.Length);
            for (int i = 0; i < ints.Length; i++)
                Write(ints[i]);
        }
        public bool GetBool()
        {
            return _array[_index++] == 0xff;
        }

        public void Write(byte value)
        {
            _array[_index] = value;
            _index++;
        }

        public byte GetByte()
        {
            return _array[_index++];
        }

        public void Write(sbyte value)
        {
            _array[_index] = (byte)value;
            _index++;
        }

        public sbyte GetSByte()
        {
            return (sbyte)_array[_index++];
        }

        public void Write(double value)
        {
            // The double's raw IEEE 754 bit pattern is stored lowest byte first, so the exact
            // bits, including NaN and infinities, come back from GetDouble.
            ulong data = (ulong)BitConverter.DoubleToInt64Bits(value);

            _array[_index] = (byte)(data);
            _array[_index + 1] = (byte)(data >> 0x8);
            _array[_index + 2] = (byte)(data >> 0x10);
            _array[_index + 3] = (byte)(data >> 0x18);
            _array[_index + 4] = (byte)(data >> 0x20);
            _array[_index + 5] = (byte)(data >> 0x28);
            _array[_index + 6] = (byte)(data >> 0x30);
            _array[_index + 7] = (byte)(data >> 0x38);

            _index += 8;
        }

        public double GetDouble()
        {
            // The eight bytes are rebuilt as two 32-bit halves, low then high, before being joined
            // into the 64-bit pattern.
            uint k1 = (uint)(_array[_index] | (_array[_index + 1] << 0x8) | (_array[_index + 2] << 0x10) | (_array[_index + 3] << 0x18));
            uint k2 = (uint)(_array[_index + 4] | (_array[_index + 5] << 0x8) | (_array[_index + 6] << 0x10) | (_array[_index + 7] << 0x18));

            ulong full = ((ulong)k2 << 32) | k1;

            _index += 8;

            return BitConverter.Int64BitsToDouble((long)full);
        }

        public void Write(short value)
        {
            _array[_index] = (byte)value;
            _array[_index + 1] = (byte)(value >> 8);
            _index += 2;
        }

        public short GetShort()
        {
            // The bytes are combined as an int and cast to 16 bits, so FF FF reads back as -1.
            short value = (short)(_array[_index] | (_array[_index + 1] << 8));
            _index += 2;
            return value;
        }

        public void Write(ushort value)
        {
            _array[_index] = (byte)value;
            _array[_index + 1] = (byte)(value >> 8);
            _index += 2;
        }

        public ushort GetUShort()
        {
            ushort value = (ushort)(_array[_index] | (_array[_index + 1] << 8));
            _index += 2;
            return value;
        }

        public void Write(int value)
        {
            _array[_index] = (byte)value;
            _array[_index + 1] = (byte)(value >> 8);
            _array[_index + 2] = (byte)(value >> 16);
            _array[_index + 3] = (byte)(value >> 24);
            _index += 4;
        }

        public int GetInt()
        {
            // Shifting the top byte by 24 sets the int's sign bit directly, so bytes 00 00 00 80
            // give int.MinValue without extra handling.
            int value = _array[_index] | (_array[_index + 1] << 8) | (_array[_index + 2] << 16) | (_array[_index + 3] << 24);
            _index += 4;
            return value;
        }

        public void Write(uint value)
        {
            _array[_index] = (byte)value;
            _array[_index + 1] = (byte)(value >> 8);
            _array[_index + 2] = (byte)(value >> 16);
            _array[_index + 3] = (byte)(value >> 24);
            _index += 4;
        }

        public uint GetUInt()
        {
            uint value = (uint)(_array[_index] | (_array[_index + 1] << 8) | (_array[_index + 2] << 16) | (_array[_index + 3] << 24));
            _index += 4;
            return value;
        }

        public void Write(long value)
        {
            _array[_index] = (byte)value;
            _array[_index + 1] = (byte)(value >> 8);
            _array[_index + 2] = (byte)(value >> 16);
            _array[_index + 3] = (byte)(value >> 24);
            _array[_index + 4] = (byte)(value >> 32);
            _array[_index + 5] = (byte)(value >> 40);
            _array[_index + 6] = (byte)(value >> 48);
            _array[_index + 7] = (byte)(value >> 56);
            _index += 8;
        }

        public long GetLong()
        {
            uint k1 = (uint)(_array[_index] | (_array[_index + 1] << 8) | (_array[_index + 2] << 16) | (_array[_index + 3] << 24));
            uint k2 = (uint)(_array[_index + 4] | (_array[_index + 5] << 8) | (_array[_index + 6] << 16) | (_array[_index + 7] << 24));
            _index += 8;
            // The halves are unsigned, so widening k1 adds no sign bits. Bytes 01 00 00 00 00 00
            // 00 80 give k1 = 1 and k2 = 0x80000000, which join into the long 0x8000000000000001,
            // a negative value.
            return ((long)k2 << 32) | k1;
        }

        public void Write(ulong value)
        {
            _array[_index] = (byte)value;
            _array[_index + 1] = (byte)(value >> 8);
            _array[_index + 2] = (byte)(value >> 16);
            _array[_index + 3] = (byte)(value >> 24);
            _array[_index + 4] = (byte)(value >> 32);
            _array[_index + 5] = (byte)(value >> 40);
            _array[_index + 6] = (byte)(value >> 48);
            _array[_index + 7] = (byte)(value >> 56);
            _index += 8;
        }

        public ulong GetULong()
        {
            uint k1 = (uint)(_array[_index] | (_array[_index + 1] << 8) | (_array[_index + 2] << 16) | (_array[_index + 3] << 24));
            uint k2 = (uint)(_array[_index + 4] | (_array[_index + 5] << 8) | (_array[_index + 6] << 16) | (_array[_index + 7] << 24));
            _index += 8;
            return ((ulong)k2 << 32) | k1;
        }

        public void Write(float value)
        {
            // BitConverter turns the float into its 32-bit pattern, which is then stored lowest
            // byte first like an int; GetFloat undoes both steps using the same machine byte
            // order.
            uint data = (uint)BitConverter.ToInt32(BitConverter.GetBytes(value), 0);
            _array[_index] = (byte)(data);
            _array[_index + 1] = (byte)(data >> 0x8);
            _array[_index + 2] = (byte)(data >> 0x10);
            _array[_index + 3] = (byte)(data >> 0x18);
            _index += 4;
        }

        public float GetFloat()
        {
            uint k1 = (uint)(_array[_index] | (_array[_index + 1] << 0x8) | (_array[_index + 2] << 0x10) | (_array[_index + 3] << 0x18));

            _index += 4;

            return BitConverter.ToSingle(BitConverter.GetBytes(k1), 0);
        }

        /// <summary>
        /// Layout is one length byte, then the ASCII bytes. Characters outside ASCII are encoded as
        /// '?'. Strings longer than 255 bytes throw NotSupportedException before anything is
        /// written. Example: 'abc' stores 3 followed by three bytes and advances the cursor by 4.
        /// </summary>
        public void Write(string value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            int byteCount = ASCII.GetByteCount(value);
            if (byteCount > byte.MaxValue)
            {
                throw new System.NotSupportedException("length not supported");
            }

            // An empty string is a single zero byte with no data after it.
            if (byteCount == 0)
            {
                _array[_index] = 0;
                _index++;
                return;
            }

            _array[_index] = (byte)byteCount;
            ASCII.GetBytes(value, 0, value.Length, _array, _index + 1);
            _index += byteCount + 1;
        }

        public string GetString()
        {
            // The length prefix is read as an unsigned byte, so counts from 0 to 255 are possible.
            int count = _array[_index];
            if (count == 0)
            {
                _index++;
                return string.Empty;
            }
            else
            {
                string value = ASCII.GetString(_array, _index + 1, count);
                _index += count + 1;
                return value;
            }
        }

        public void Write(byte[] srcAry) { Write(srcAry, 0, srcAry.Length); }
        /// <summary>
        /// The prefix is an int holding srcCount, not a one-byte length, so this pairs with
        /// GetBytes. A negative count, or one larger than the source array, throws before anything
        /// is written; a zero count writes only the prefix.
        /// </summary>
        public void Write(byte[] srcAry, int srcStartingIndex, int srcCount)
        {
            if (srcCount < 0 || srcCount > srcAry.Length)
                throw new ArgumentOutOfRangeException("srcCount");
            this.Write(srcCount);
            if (srcCount == 0)
                return;
            System.Buffer.BlockCopy(srcAry, srcStartingIndex, _array, _index, srcCount);
            _index += srcCount;
        }

        public byte[] GetBytes()
        {
            // A zero count returns an empty array rather than null.
            int count = GetInt();
            byte[] bytes = new byte[count];
            if (count > 0)
            {
                System.Buffer.BlockCopy(_array, _index, bytes, 0, count);
                _index += count;
            }
            return bytes;
        }
        public int[] GetIntArray()
        {
            int count = GetInt();
            int[] intArray = new int[count];
            for (int i = 0; i < count; i++)
                intArray[i] = GetInt();
            return intArray;
        }

        /// <summary>
        /// WriteLongString/GetLongString can handle strings of up to int.MaxValue length
        /// You should only use this variant in the few cases when you really need to send strings larger than 255 characters
        /// </summary>
        public void WriteLongString(string value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // Unlike Write(string), the length prefix is a four-byte int, and an empty string
            // stores just that prefix; GetLongString reads this layout back.
            int byteCount = ASCII.GetByteCount(value);
            this.Write(byteCount);
            ASCII.GetBytes(value, 0, value.Length, _array, _index);
            _index += byteCount;
        }
        public string GetLongString()
        {
            // The cursor has already moved past the four-byte prefix, even when the count is zero.
            int count = GetInt();
            if (count == 0)
            {
                return string.Empty;
            }
            else
            {
                string value = ASCII.GetString(_array, _index, count);
                _index += count;
                return value;
            }
        }
        #endregion

        #endregion
    }
}

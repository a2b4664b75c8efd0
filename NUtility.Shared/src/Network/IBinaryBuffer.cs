/*
 * Declares a byte buffer for network messages: Write overloads put typed values into it and the
 * Get methods take them out, each value type with its getter, with long-string forms beside the
 * plain string ones. Set and SetIndex point the buffer at an array and a position, while HasData,
 * DataLength and Array expose its state.
 */
namespace NUtility.Shared.Network
{
    public interface IBinaryBuffer
    {
        bool HasData { get; }
        int DataLength { get; }
        byte[] Array { get; }

        void Set(byte[] array);
        void Set(byte[] array, int index);
        void SetByte(int index, byte value);
        void SetIndex(int index);

        void Write(bool value);
        void Write(int[] ints);
        void Write(byte value);
        void Write(sbyte value);
        void Write(double value);
        void Write(short value);
        void Write(ushort value);
        void Write(int value);
        void Write(uint value);
        void Write(long value);
        void Write(ulong value);
        void Write(float value);
        void Write(string value);
        void Write(byte[] srcAry);
        void Write(byte[] srcAry, int srcStartingIndex, int srcCount);
        void WriteLongString(string value);

        bool GetBool();
        byte GetByte();
        sbyte GetSByte();
        double GetDouble();
        short GetShort();
        ushort GetUShort();
        int GetInt();
        uint GetUInt();
        long GetLong();
        ulong GetULong();
        float GetFloat();
        string GetString();
        byte[] GetBytes();
        int[] GetIntArray();
        string GetLongString();
    }
}

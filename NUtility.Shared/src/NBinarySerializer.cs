/*
 * Turns objects into bytes and back with one shared BinaryFormatter, going through a new
 * MemoryStream on each call.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace NUtility.Shared
{
    public class NBinarySerializer : INSerializeProvider
    {
        private readonly BinaryFormatter _formatter = new BinaryFormatter();
        public void Serialize(object o, out byte[] buffer, out int length)
        {
            using (var stream = new MemoryStream())
            {
                _formatter.Serialize(stream, o);
                // GetBuffer returns the stream's whole internal array, which can be longer than
                // the data, so callers must use only the first length bytes.
                buffer = stream.GetBuffer();
                length = (int)stream.Length;
            }
        }
        public object Deserialize(byte[] buffer)
        {
            return Deserialize(buffer, buffer.Length);
        }
        public object Deserialize(byte[] buffer, int length)
        {
            using (var stream = new MemoryStream(buffer, 0, length))
                return _formatter.Deserialize(stream);
        }
    }
}

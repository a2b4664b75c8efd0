using System.Formats.Nrbf;
using System.IO;
using System.Runtime.Serialization;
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
                buffer = stream.GetBuffer();
                length = (int)stream.Length;
            }
        }
        public object Deserialize(byte[] buffer)
        {
            return Deserialize(buffer, buffer.Length);
        }
        /// <summary>
        /// Reads the payload with NrbfDecoder, which builds no types from the bytes, so a peer's
        /// blob can only give back what the blobs carry: an array of strings.
        /// </summary>
        public object Deserialize(byte[] buffer, int length)
        {
            using (var stream = new MemoryStream(buffer, 0, length))
            {
                var record = NrbfDecoder.Decode(stream);
                if (record is SZArrayRecord<string> strings) return strings.GetArray();
                throw new SerializationException("Unexpected payload: " + record.RecordType);
            }
        }
    }
}

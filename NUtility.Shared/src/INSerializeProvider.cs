/*
 * Contract that serializes an object into a buffer with its used length, and deserializes it back.
 */
namespace NUtility.Shared
{
    public interface INSerializeProvider
    {
        void Serialize(object o, out byte[] buffer, out int length);
        object Deserialize(byte[] buffer);
        object Deserialize(byte[] buffer, int length);
    }
}

/*
 * Contract that turns objects into bytes and back, and exposes a settable IV byte array.
 */
namespace NUtility.Shared
{
    public interface INCryptProvider
    {
        byte[] IV { get; set; }
        byte[] Serialize(object o);
        object Deserialize(byte[] data);
        object Deserialize(byte[] data, int length);
    }
}

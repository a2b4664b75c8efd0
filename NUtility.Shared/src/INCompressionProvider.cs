/*
 * Contract for compressing and decompressing text or byte arrays; the byte overloads also come in
 * a form that takes an explicit data length.
 */
namespace NUtility.Shared
{
    public interface INCompressionProvider
    {
        string Compress(string text);
        string Decompress(string compressedText);
        byte[] Compress(byte[] data);
        byte[] Compress(byte[] data, int dataLength);
        byte[] Decompress(byte[] compressedData);
        byte[] Decompress(byte[] compressedData, int dataLength);
    }
}

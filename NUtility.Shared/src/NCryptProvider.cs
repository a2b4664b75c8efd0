/*
 * Encrypts serialized objects and decrypts bytes back into objects by pairing an injected
 * serializer with Rijndael in CBC mode with PKCS7 padding. The key comes from raw bytes or from a
 * string, and the 16-byte IV can be replaced through the IV property. The encryptor and decryptor
 * are shared. They are rebuilt under a lock when the IV changes or when a transform reports that
 * it cannot be reused.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace NUtility.Shared {
    public class NCryptProvider : INCryptProvider {
        private readonly object _mutex = new object();

        private readonly INSerializeProvider _serializer;
        private readonly RijndaelManaged _rijn;
        private ICryptoTransform _decryptor;
        private ICryptoTransform _encryptor;

        public byte[] IV {
            get {
                lock (_mutex)
                    return _rijn.IV;
            }
            set {
                if (value == null) return;
                lock (_mutex) {
                    // This is a reference comparison, so only the same array instance skips the
                    // rebuild; a different array with equal contents still recreates both
                    // transforms.
                    if (_rijn.IV == value) return;
                    _rijn.IV = value;
                    // Transforms keep the IV they were created with, so both must be recreated
                    // before the new IV takes effect.
                    _decryptor = _rijn.CreateDecryptor();
                    _encryptor = _rijn.CreateEncryptor();
                }
            }
        }

        public RijndaelManaged Rinj {
            get { return _rijn; }
        }

        public INSerializeProvider Serializer {
            get { return _serializer; }
        }

        public NCryptProvider(INSerializeProvider serializer, string key) : this(serializer, GetKey(key)) { }
        public NCryptProvider(INSerializeProvider serializer, byte[] key) {
            _serializer = serializer;
            _rijn = new RijndaelManaged {
                Mode = CipherMode.CBC,
                Padding = PaddingMode.PKCS7,
                Key = key,
                IV = new byte[16]
            };
            _decryptor = _rijn.CreateDecryptor();
            _encryptor = _rijn.CreateEncryptor();
        }

        private ICryptoTransform GetDecryptor() {
            lock (_mutex) {
                // A transform is replaced only when it reports that it cannot run again after
                // TransformFinalBlock.
                if (!_decryptor.CanReuseTransform){
                    _decryptor = _rijn.CreateDecryptor();
                }
            }
            return _decryptor;
        }
        private ICryptoTransform GetEncryptor() {
            lock (_mutex) {
                if (!_encryptor.CanReuseTransform) {
                    _encryptor = _rijn.CreateEncryptor();
                }
            }
            return _encryptor;
        }
        public byte[] Serialize(object o) {
            byte[] data;
            int length;
            _serializer.Serialize(o, out data, out length);
            // Only the first length bytes reported by the serializer are encrypted, not the whole
            // buffer.
            return GetEncryptor().TransformFinalBlock(data, 0, length);
        }
        public object Deserialize(byte[] data){
            return Deserialize(data, data.Length);
        }
        public object Deserialize(byte[] data, int length){
            data = GetDecryptor().TransformFinalBlock(data, 0, length);
            // The decrypted array holds exactly the plaintext, so its full length is passed on.
            return _serializer.Deserialize(data, data.Length);
        }
        /// <summary>
        /// Produces a 16-byte key from the string's ASCII bytes, truncating longer strings and
        /// zero-filling shorter ones; for example, "abc" fills bytes 0 to 2 and leaves the other 13
        /// bytes at zero.
        /// </summary>
        public static byte[] GetKey(string publicKey) {
            var source = Encoding.ASCII.GetBytes(publicKey);
            var key = new byte[16];
            Buffer.BlockCopy(source, 0, key, 0, Math.Min(source.Length, 16));
            return key;
        }
    }
}

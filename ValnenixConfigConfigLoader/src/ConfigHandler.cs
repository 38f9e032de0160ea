/*
 * Reads the encrypted configuration format: a length-prefixed version string, a 32-bit data
 * length, that many bytes of IV plus AES ciphertext, and a trailing SHA-256 hash of everything
 * before it. After the hash is checked, the ciphertext is AES-decrypted and gzip-decompressed into
 * a MemoryStream. Keys come from hashing a text seed with SHA-256, which gives the 32 bytes
 * Decrypt requires.
 */
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Linq;
using System;
using System.IO.Compression;

namespace Valnenix.Config.ConfigLoader
{
    public class ConfigHandler
    {
        public static readonly int KeyLengthInBits = 256;
        
        public static readonly int KeyLengthInBytes = KeyLengthInBits / 8;
        

        public static MemoryStream GetPlaintextFromEncryptedConfigStream(Stream filestream, byte[] key, out string version)
        {
            return GetPlaintextFromEncryptedConfigStreamInternal(filestream, key, out version);
        }

        private static MemoryStream GetPlaintextFromEncryptedConfigStreamInternal(Stream filestream, byte[] key, out string version)
        {
            using (var memoryStream = new MemoryStream())
            {
                // Read the whole file to compute the hash in its entirely.
                filestream.CopyTo(memoryStream);

                // Now extract the data from the memory stream
                byte[] fileData = memoryStream.ToArray();
                // Hashes all but the last 32 bytes; e.g. a 100-byte file hashes bytes 0 to 67 and
                // stores its hash in bytes 68 to 99.
                byte[] fileHash = ComputeSHA256(fileData, fileData.Length - HashLengthInBytes);
                memoryStream.Position = 0;

                using (var binaryReader = new BinaryReader(memoryStream))
                {
                    // BinaryReader.ReadString reads a 7-bit-encoded length prefix followed by
                    // UTF-8 text, and ReadInt32 reads little-endian.
                    version = binaryReader.ReadString();
                    var dataSize = binaryReader.ReadInt32();
                    var encryptedData = binaryReader.ReadBytes(dataSize);
                    // If dataSize is wrong, the hash is read from the wrong place or comes up
                    // short, so the comparison below fails.
                    var storedHashValue = binaryReader.ReadBytes(fileHash.Length);

                    if (!storedHashValue.SequenceEqual(fileHash))
                    {
                        throw new MalformedConfigException("The hash of the data content does not match the expected hash");
                    }

                    try
                    {
                        var decryptedTextMemoryStream = new MemoryStream(Decrypt(encryptedData, key));
                        return decryptedTextMemoryStream;
                    }
                    catch (Exception e)
                    {
                        // Any decryption or decompression error, such as bad padding from a wrong
                        // key, becomes a CryptographicException, the type ConfigDecryptor answers
                        // by trying the preview key.
                        throw new CryptographicException(string.Format("Problem decrypting data: {0}", e.Message), e);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the size of the hash in bytes
        /// </summary>
        private static int HashLengthInBytes
        {
            get
            {
                // we're using the SHA256 algorithm to encode the hash;
                // if you change the algorithm make sure hashLengthInBytes
                // is update accordingly.
                return 256 / 8;
            }
        }

        public static byte[] Get256BitKeyFromString(string text)
        {
            // The seed's UTF-16LE bytes are hashed to 32 bytes; a null seed throws.
            return ComputeSHA256(Encoding.Unicode.GetBytes(text));
        }

        public static byte[] ComputeSHA256(byte[] data, int count = int.MaxValue)
        {
            var sha256 = new SHA256CryptoServiceProvider();
            // int.MaxValue stands for the whole array; any other count hashes data from index 0 up
            // to count.
            if (count == int.MaxValue)
            {
                count = data.Length;
            }

            return sha256.ComputeHash(data, 0, count);
        }

        private static byte[] Decrypt(byte[] encryptedData, byte[] key)
        {
            using (var stream = new MemoryStream())
            {
                // Checked before any AES setup; Get256BitKeyFromString always yields 32 bytes.
                if (key.Length != KeyLengthInBytes)
                    throw new ArgumentOutOfRangeException(string.Format("Decryption key of length {0} must be exactly {1} bytes long.", key.Length, KeyLengthInBytes));

                using (MemoryStream msDecrypt = new MemoryStream(encryptedData, false))
                {
                    // Create an AesCryptoServiceProvider object 
                    // with the specified key and IV.
                    using (AesCryptoServiceProvider aesCryptoProvider = new AesCryptoServiceProvider())
                    {
                        aesCryptoProvider.KeySize = KeyLengthInBits;
                        aesCryptoProvider.Key = key;

                        // The first block, 16 bytes since AES has a 128-bit block, is the IV;
                        // decryption continues from the stream position right after it.
                        byte[] buffer = new byte[aesCryptoProvider.BlockSize / 8];
                        msDecrypt.Read(buffer, 0, buffer.Length);
                        aesCryptoProvider.IV = buffer;

                        // Create a decrytor to perform the stream transform.
                        var decryptor = aesCryptoProvider.CreateDecryptor();

                        // The provider's defaults are CBC mode with PKCS7 padding; the plaintext
                        // is gzip data, decompressed byte by byte into stream.
                        using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                        {
                            using (var unzipStream = new GZipStream(csDecrypt, CompressionMode.Decompress))
                            {
                                int b;
                                while ((b = unzipStream.ReadByte()) != -1)
                                {
                                    stream.WriteByte((byte)b);
                                }
                            }
                        }
                    }
                }

                return stream.ToArray();
            }
        }
    }
}

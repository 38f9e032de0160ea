// Build tool: encrypts a plain XML data file or XSD schema into the format that 008's
// ConfigHandler.GetPlaintextFromEncryptedConfigStream reads (BinaryWriter string version, Int32
// payload size, payload = 16-byte IV + AES-256-CBC of the gzip data, SHA-256 of all bytes before it).
// The key is ConfigHandler.Get256BitKeyFromString(keySeed), the seed given exactly as the code holds it.
//
// Usage: mono tools/ConfigEncrypt/bin/Debug/net48/ConfigEncrypt.exe <keySeed> <in> <out> [version]
using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using Valnenix.Config.ConfigLoader;

namespace Valnenix.Config.ConfigEncrypt
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 3 || args.Length > 4)
            {
                Console.Error.WriteLine("Usage: ConfigEncrypt.exe <keySeed> <in> <out> [version]");
                return 2;
            }
            File.WriteAllBytes(args[2], Encrypt(File.ReadAllBytes(args[1]), args[0], args.Length > 3 ? args[3] : "1.0"));
            return 0;
        }

        public static byte[] Encrypt(byte[] plain, string keySeed, string version)
        {
            byte[] payload;
            using (var aes = new AesCryptoServiceProvider())
            using (var output = new MemoryStream())
            {
                aes.KeySize = ConfigHandler.KeyLengthInBits;
                aes.Key = ConfigHandler.Get256BitKeyFromString(keySeed);
                aes.GenerateIV();
                output.Write(aes.IV, 0, aes.IV.Length);
                using (var crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                using (var zip = new GZipStream(crypto, CompressionMode.Compress))
                {
                    zip.Write(plain, 0, plain.Length);
                }
                payload = output.ToArray();
            }

            using (var file = new MemoryStream())
            {
                using (var writer = new BinaryWriter(file, System.Text.Encoding.UTF8, true))
                {
                    writer.Write(version);
                    writer.Write(payload.Length);
                    writer.Write(payload);
                }
                byte[] body = file.ToArray();
                byte[] hash = ConfigHandler.ComputeSHA256(body);
                file.Write(hash, 0, hash.Length);
                return file.ToArray();
            }
        }
    }
}

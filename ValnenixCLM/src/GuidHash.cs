using System;
using System.Security.Cryptography;

/// <summary>
/// Contains methods that allow for the hashing of a <see cref="System.Guid"/>.
/// This hash cannot be used to recover the original <see cref="System.Guid">GUID</see> (with a degree of computational impracticability).
/// </summary>
class GuidHash
{
    /// <summary>
    /// Returns a GUID built from the HMAC-SHA1 hash of the provided <see cref="System.Guid"/>, keyed with the provided byte array.
    /// </summary>
    /// <param name="key">A secret key that will affect the hash value.</param>
    /// <param name="databaseId">The GUID that is to be hashed.</param>
    /// <returns>Returns a GUID made from the hash of the provided GUID.</returns>
    public Guid HashGuid(byte[] key, Guid databaseId)
    {
        // ToByteArray gives the GUID's 16 bytes in its internal mixed-endian layout, so the same
        // GUID always yields the same message bytes and the same hash for a given key.
        var messageInBytes = databaseId.ToByteArray();

        using (var hasher = new HMACSHA1(key))
        {
            // HMAC-SHA1 always yields 20 bytes, however long the key or message is.
            var hashedBytes = hasher.ComputeHash(messageInBytes);
            var guidBytes = new byte[16];
            // Only the first 16 of the 20 hash bytes are kept, because a Guid is built from
            // exactly 16 bytes; the last 4 are dropped.
            Array.Copy(hashedBytes, guidBytes, guidBytes.Length);
            return new Guid(guidBytes);
        }
    }
}

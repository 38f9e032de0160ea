/*
 * Derives a salted pseudo-random GUID from each input GUID with PBKDF2, singly or over a list kept
 * in input order; the same salt and GUID always yield the same result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace Valnenix.CLM {
    internal class GuidHash {

        public List<Guid> HashGuids(byte[] saltBytes, List<Guid> guids) {
            List<Guid> hashedGuids = new List<Guid>(guids.Count);
            foreach(Guid guid in guids) {
                hashedGuids.Add(HashGuid(saltBytes, guid));
            }
            return hashedGuids;
        }

        public Guid HashGuid(byte[] saltBytes, Guid guid) {
            // The hyphen-free 32-digit form is the password text, so changing the format changes
            // every hash.
            string guidString = guid.ToString("N");
            Rfc2898DeriveBytes kdf = new Rfc2898DeriveBytes(guidString, saltBytes, 10);
            // Sixteen bytes is exactly the length the Guid byte-array constructor accepts.
            byte[] byteResult = kdf.GetBytes(16);            
            return new Guid(byteResult);
        }

    }
}

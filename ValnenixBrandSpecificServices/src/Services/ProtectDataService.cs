/*
 * Encrypts and decrypts byte arrays with Windows DPAPI in CurrentUser scope, so only the same
 * Windows user can read the data back. Both calls must use the same entropy; changing its text
 * makes stored data fail to decrypt.
 */
using System.Security.Cryptography;
using System.Text;

namespace Valnenix.BrandSpecificServices.Services
{
    public class ProtectDataService : IProtectDataService
    {
        private readonly byte[] _entropy;

        public ProtectDataService()
        {
            _entropy = Encoding.Unicode.GetBytes("KO preference data");
        }

        public byte[] Protect(byte[] dataToEncrypt)
        {
            return ProtectedData.Protect(dataToEncrypt, _entropy, DataProtectionScope.CurrentUser);
        }

        public byte[] Unprotect(byte[] encryptedData)
        {
            return ProtectedData.Unprotect(encryptedData, _entropy, DataProtectionScope.CurrentUser);
        }
    }
}

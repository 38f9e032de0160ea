/*
 * Converts a byte array into protected bytes and back again.
 */
namespace Valnenix.BrandSpecificServices.Services
{
    public interface IProtectDataService
    {
        byte[] Protect(byte[] dataToEncrypt);
        byte[] Unprotect(byte[] encryptedData);
    }
}

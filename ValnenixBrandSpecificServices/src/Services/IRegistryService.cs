/*
 * Reads, writes, deletes and counts named registry values under one key.
 */
namespace Valnenix.BrandSpecificServices.Services
{
    public interface IRegistryService
    {
        T ReadData<T>(string valueName);
        void SaveData(string valueName, object data);
        void DeleteData(string valueName);
        int CountValues();
    }
}

/*
 * Saves and loads a preferences object; the Asup logger reads it to check enablement.
 */
namespace Valnenix.BrandSpecificServices.Preferences
{
    public interface IPreferencesService<T>
    {
        void Save(T preferencesInfo);
        T Load();
    }
}

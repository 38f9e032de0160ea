/*
 * Builds an ASUP sender on each call. It reads the stored preferences and passes their server,
 * user name and password to NaServerFactory to get a server object. It then pairs that object with
 * the server info given at construction.
 */
using Valnenix.BrandSpecificServices.Preferences;
using Valnenix.BrandSpecificServices.Preferences.Asup;
using Valnenix.NaWrapper;
using Valnenix.NaWrapper.Asup;
using Valnenix.NaWrapper.Interfaces;

namespace Valnenix.BrandSpecificServices.Logging.Asup
{
    public class AsupSenderFactory : IAsupSenderFactory
    {
        private readonly IPreferencesService<PreferencesInfo> _preferencesService;
        private readonly INaServerInfo _naServerInfo;

        public AsupSenderFactory(IPreferencesService<PreferencesInfo> preferencesService,
            INaServerInfo naServerInfo)
        {
            _preferencesService = preferencesService;
            _naServerInfo = naServerInfo;
        }

        public IAsupSender Create()
        {
            // Preferences are loaded again on every Create, so a sender made after a Save uses the
            // new server and credentials. A null result passes nulls on to CreateServer.
            PreferencesInfo preferences = _preferencesService.Load();
            var factory = new NaServerFactory();
            var naServer = factory.CreateServer(preferences?.Server, preferences?.Username, preferences?.Password);
            return new AsupSender(_naServerInfo, naServer);
        }
    }
}

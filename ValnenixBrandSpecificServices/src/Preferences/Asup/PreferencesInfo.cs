/*
 * Immutable ASUP settings: whether ASUP is enabled, plus server, user name and password. They are
 * set once through the constructor, since every setter is private, and PreferencesService turns
 * them into XML for storage.
 */
using System;
using Valnenix.BrandSpecificServices.Logging;
using Valnenix.NaWrapper;
using Valnenix.NaWrapper.Asup;

namespace Valnenix.BrandSpecificServices.Preferences.Asup
{
    [Serializable]
    public class PreferencesInfo
    {
        public bool IsAsupEnabled { get; private set; }
        public string Server { get; private set; }
        public string Username { get; private set; }
        public string Password { get; private set; }

        public PreferencesInfo(bool isAsupEnabled, string server, string username, string password)
        {
            IsAsupEnabled = isAsupEnabled;
            Server = server;
            Username = username;
            Password = password;
        }
    }
}

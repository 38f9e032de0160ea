/*
 * Stores the ASUP preferences in one registry value. Save turns a PreferencesInfo into an XML
 * string, wraps it with BinaryFormatter, encrypts the bytes through the protect service and writes
 * them under the value name Preferences. Load undoes those steps in reverse order, and a missing
 * value loads as disabled preferences with empty strings. Errors while converting to or from the
 * byte format are logged and rethrown.
 */
using Valnenix.BrandSpecificServices.Services;
using Valnenix.Diagnostics;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;
using System.Diagnostics;

namespace Valnenix.BrandSpecificServices.Preferences.Asup
{
    public class PreferencesService : IPreferencesService<PreferencesInfo>
    {
        private readonly RegistryService _registryService;
        private readonly IProtectDataService _protectDataService;

        private const string PreferencesRegValue = "Preferences";
        private const string PreferencesInfoNodeName = "PreferencesInfo";
        private const string IsAsupEnabledNodeName = "IsAsupEnabled";
        private const string ServerNodeName = "Server";
        private const string UsernameNodeName = "Username";
        private const string PasswordNodeName = "Password";

        public PreferencesService(RegistryService registryService, IProtectDataService protectDataService)
        {
            _registryService = registryService;
            _protectDataService = protectDataService;
        }

        public void Save(PreferencesInfo info)
        {
            Logger.Write("Saving preferences", TraceLevel.Info);
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            byte[] serializedData = SerializePreferences(info);
            byte[] protectedData = _protectDataService.Protect(serializedData);
            // RegistryService logs and swallows IO, access and security errors from SetValue, so
            // Save can return normally with nothing stored.
            _registryService.SaveData(PreferencesRegValue, protectedData);
        }

        public PreferencesInfo Load()
        {
            Logger.Write("Loading preferences", TraceLevel.Info);
            // A missing key or value reads as null and falls back to the defaults. Data protected
            // under another user or different entropy makes Unprotect throw instead.
            byte[] protectedData = _registryService.ReadData<byte[]>(PreferencesRegValue);
            if (protectedData == null)
            {
                return CreateDefaultPreferences();
            }

            byte[] serializedData = _protectDataService.Unprotect(protectedData);

            return DeserializePreferences(serializedData);
        }

        private PreferencesInfo CreateDefaultPreferences()
        {
            // ASUP is disabled and the strings are empty, not null. FilerIdentityService passes
            // Server straight to Regex.IsMatch, which throws on null.
            return new PreferencesInfo(false, string.Empty, string.Empty, string.Empty);
        }

        private PreferencesInfo DeserializePreferences(byte[] serializedData)
        {
            try
            {
                using (var memStream = new MemoryStream(serializedData))
                {
                    var binaryFormatter = new BinaryFormatter();
                    // The binder throws SerializationException for every type it is asked to bind,
                    // so any stream needing such a lookup fails. The payload that
                    // SerializePreferences writes is a single string.
                    binaryFormatter.Binder = new StringOnlyBinder();
                    var xml = binaryFormatter.Deserialize(memStream) as string;
                    // A payload that deserializes to something other than a string yields null
                    // rather than an exception.
                    return xml == null ? null : CreatePreferencesFromXml(xml);
                }
            }
            catch (Exception exception)
            {
                Logger.Write("Error during deserializing preferences " + exception.Message, TraceLevel.Error);
                throw;
            }
        }

        private byte[] SerializePreferences(PreferencesInfo info)
        {
            try
            {
                XmlDocument xmlDocument = ConvertToXmlDocument(info);
                using (var memStream = new MemoryStream())
                {
                    var binaryFormatter = new BinaryFormatter();
                    // Only the XML text goes through BinaryFormatter, giving a payload like
                    // <PreferencesInfo><IsAsupEnabled>True</IsAsupEnabled><Server>...</Server><Username>...</Username><Password>...</Password></PreferencesInfo>.
                    binaryFormatter.Serialize(memStream, xmlDocument.InnerXml);
                    return memStream.ToArray();
                }
            }
            catch (Exception exception)
            {
                Logger.Write("Error during serializing preferences " + exception.Message, TraceLevel.Error);
                throw;
            }
        }

        private static XmlDocument ConvertToXmlDocument(PreferencesInfo info)
        {
            var xmlDoc = new XmlDocument();
            XmlElement node = xmlDoc.CreateElement(PreferencesInfoNodeName);
            xmlDoc.AppendChild(node);
            XmlElement isAsupEnabled = xmlDoc.CreateElement(IsAsupEnabledNodeName);
            // bool.ToString gives "True" or "False", the exact text that CreatePreferencesFromXml
            // compares against.
            isAsupEnabled.InnerText = info.IsAsupEnabled.ToString();
            XmlElement server = xmlDoc.CreateElement(ServerNodeName);
            // Setting InnerText escapes markup characters, so a password containing < or &
            // survives the round trip.
            server.InnerText = info.Server;
            XmlElement username = xmlDoc.CreateElement(UsernameNodeName);
            username.InnerText = info.Username;
            XmlElement password = xmlDoc.CreateElement(PasswordNodeName);
            password.InnerText = info.Password;

            node.AppendChild(isAsupEnabled);
            node.AppendChild(server);
            node.AppendChild(username);
            node.AppendChild(password);

            return xmlDoc;
        }

        private static PreferencesInfo CreatePreferencesFromXml(string preferences)
        {
            var doc = new XmlDocument();
            // With no resolver, LoadXml fetches no external DTDs or entities named in the stored
            // text.
            doc.XmlResolver = null;
            doc.LoadXml(preferences);
            // The comparison is case-sensitive: only "True" enables ASUP, and any other text gives
            // false. All four elements must exist, because a missing one makes the indexer return
            // null and InnerText throw.
            bool isAsupEnabled = doc.GetElementsByTagName(IsAsupEnabledNodeName)[0].InnerText == "True";
            string server = doc.GetElementsByTagName(ServerNodeName)[0].InnerText;
            string username = doc.GetElementsByTagName(UsernameNodeName)[0].InnerText;
            string password = doc.GetElementsByTagName(PasswordNodeName)[0].InnerText;

            return new PreferencesInfo(isAsupEnabled, server, username, password);
        }

        private sealed class StringOnlyBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                throw new SerializationException("Unexpected type in preferences data: " + typeName);
            }
        }
    }
}

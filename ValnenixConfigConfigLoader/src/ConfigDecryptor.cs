/*
 * Decrypts an encrypted configuration file and deserializes its XML into TConfigClass, validating
 * it first against an XSD embedded in TConfigClass's assembly when a schema name is given. The
 * public LoadEncryptedConfiguration hashes a key seed into an AES key and calls the protected
 * overload. That overload decrypts the file, and the schema too if it is marked encrypted, with
 * that same key, then passes both to GetConfigDataFromXML. Validation messages collect in the
 * static s_errorMessages, which is reset on each parse, and any message fails the load. A
 * successful load records the file name, version header and whether the preview key was used.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Schema;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Valnenix.Config.ConfigLoader
{
    public class ConfigDecryptor<TConfigClass>
    {
        protected string m_configFilename;
        protected string m_versionHeader;
        private bool m_isPreviewConfiguration;

        /// <summary>
        /// Static because the static ValidationCallback fills it; GetConfigDataFromXML clears it on
        /// every call.
        /// </summary>
        private static List<string> s_errorMessages;
        private string schemaResourceName;
        private bool isXmlSchemaEncrypted;

        public ConfigDecryptor(string schemaResourceName, bool isXmlSchemaEncrypted = false)
        {
            this.schemaResourceName = schemaResourceName;
            this.isXmlSchemaEncrypted = isXmlSchemaEncrypted;
        }

        /// <summary>
        /// Only a MalformedConfigException or CryptographicException from the first key leads to
        /// the preview key; other exceptions, such as a missing file, propagate at once, as do any
        /// from the preview attempt.
        /// </summary>
        public TConfigClass LoadEncryptedConfiguration(string filename, string keySeed, string previewKeySeed)
        {
            Exception failure = null;

            try
            {
                var result = LoadEncryptedConfiguration(filename, ConfigHandler.Get256BitKeyFromString(keySeed));
                m_isPreviewConfiguration = false;
                return result;
            }
            catch (MalformedConfigException configLoaderEx)
            {
                failure = configLoaderEx; //If not preview keyseed then throw failure
            }
            catch (CryptographicException ce)
            {
                failure = ce; //If not preview keyseed then throw failure
            }

            if (string.IsNullOrEmpty(previewKeySeed))
            {
                throw failure;
            }

            var previewResult = LoadEncryptedConfiguration(filename, ConfigHandler.Get256BitKeyFromString(previewKeySeed));
            // Set only after a load succeeds, so a failed attempt keeps the earlier value.
            m_isPreviewConfiguration = true;
            return previewResult;
        }

        protected TConfigClass LoadEncryptedConfiguration(string filename,
            byte[] key)
        {
            using (Stream input = File.OpenRead(filename))
            {
                string filenameVersionHeader;

                // A bad hash throws MalformedConfigException and a wrong key throws
                // CryptographicException, the two types the caller above retries with the preview
                // key.
                Stream contents = ConfigHandler.GetPlaintextFromEncryptedConfigStream(input, key, out filenameVersionHeader);

                Stream xmlSchema = GetXmlSchema();
                DecryptXmlSchemaIfNeeded(ref xmlSchema, key);

                // Get config data into a class from this file.
                TConfigClass result = GetConfigDataFromXML(contents, xmlSchema);
                // Must come after GetConfigDataFromXML, which sets m_configFilename to its
                // configFilename argument (null here); this restores the real path.
                m_configFilename = filename;
                m_versionHeader = filenameVersionHeader;
                return result;
            }
        }

        private Stream GetXmlSchema()
        {
            Stream xmlSchema = null;
            if (!string.IsNullOrEmpty(schemaResourceName))
            {
                xmlSchema = Assembly.GetAssembly(typeof(TConfigClass)).GetManifestResourceStream(schemaResourceName);
                if (xmlSchema == null)
                {
                    throw new Exception(string.Format("Unable to get schema: {0}", schemaResourceName));
                }
            }
            return xmlSchema;
        }

        private void DecryptXmlSchemaIfNeeded(ref Stream xmlSchema, byte[] key)
        {
            if (xmlSchema != null && isXmlSchemaEncrypted)
            {
                string filenameVersionHeader;
                xmlSchema = ConfigHandler.GetPlaintextFromEncryptedConfigStream(xmlSchema, key, out filenameVersionHeader);
            }
        }

        protected TConfigClass GetConfigDataFromXML(Stream contents, Stream xmlSchema = null, string configFilename = null)
        {
            s_errorMessages = new List<string>();

            XmlReaderSettings settings = new XmlReaderSettings();
            if (xmlSchema != null)
            {
                settings.ValidationType = ValidationType.Schema;
                // Warnings are reported too, so they also land in s_errorMessages and fail the
                // load.
                settings.ValidationFlags = XmlSchemaValidationFlags.ReportValidationWarnings;
                settings.Schemas = new XmlSchemaSet();
                settings.Schemas.Add(null, XmlReader.Create(xmlSchema));
                // With a handler attached, validation problems don't throw during reading; they
                // are only collected.
                settings.ValidationEventHandler += new ValidationEventHandler(ValidationCallback);
            }

            TConfigClass result = default(TConfigClass);
            try
            {
                // The copy reads from the current position of contents; with XmlResolver null the
                // reader does not resolve external resources.
                using (Stream contentsCopy = CreateCopyOfStream(contents))
                using (XmlReader rawReader = new XmlTextReader(contentsCopy) { WhitespaceHandling = WhitespaceHandling.Significant, XmlResolver = null })
                using (XmlReader reader = XmlReader.Create(rawReader, settings))
                {
                    // Parse the file 
                    XmlSerializer serializer = new XmlSerializer(typeof(TConfigClass));
                    result = (TConfigClass)serializer.Deserialize(reader);
                    m_configFilename = configFilename;
                    // Deserialize can succeed even though validation messages were logged, so they
                    // are checked here.
                    ThrowExceptionForSilentXmlVaildationFailure();
                }
            }
            catch (Exception ex)
            {
                // Every failure, including the one thrown just above, is rewrapped; collected
                // validation messages replace the exception text when any exist.
                throw new MalformedConfigException(HasFoundErrorWhenValidatingXml() ? GetErrorList() : ex.Message);
            }

            return result;
        }

        private void ThrowExceptionForSilentXmlVaildationFailure()
        {
            if (HasFoundErrorWhenValidatingXml())
            {
                throw new MalformedConfigException("Failed when parsing config");
            }
        }

        private bool HasFoundErrorWhenValidatingXml()
        {
            return s_errorMessages.Count > 0;
        }

        private string GetErrorList()
        {
            var str = new System.Text.StringBuilder("The following error(s) occurred when parsing config:");
            foreach (var errorMessage in s_errorMessages)
            {
                // The first message follows the header's colon directly: messages A and B give
                // "...parsing config:A", a newline, "B", a newline.
                str.AppendFormat("{0}", errorMessage);
                str.AppendLine();
            }
            var returnStr = str.ToString();
            str = null;
            return returnStr;
        }

        private static Stream CreateCopyOfStream(Stream contents)
        {
            Stream contentsCopy = new MemoryStream();
            contents.CopyTo(contentsCopy);
            contentsCopy.Position = 0;
            return contentsCopy;
        }

        private static void ValidationCallback(object sender, ValidationEventArgs e)
        {
            s_errorMessages.Add(e.Message);
        }

        public string ConfigFilename
        {
            get
            {
                return m_configFilename;
            }
        }

        public string VersionHeader
        {
            get
            {
                return m_versionHeader;
            }
        }

        public bool IsPreviewConfiguration
        {
            get
            {
                return m_isPreviewConfiguration;
            }
        }
    }
}

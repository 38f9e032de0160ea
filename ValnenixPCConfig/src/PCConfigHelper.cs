using System;
using Valnenix.Diagnostics;
using System.Collections;
using System.IO;
using Valnenix.Config.ConfigLoader;

namespace Valnenix.PCConfig
{
    public static class PCConfigWrapper
    {
        #region Private Constants

        // Encryption key (please note that this is *different* from
        // the one we're using for the protective wrapper):     
        private const string ConfigurationKey = "<configuration-key>";

        // Set this to true if the XML schema is encrypted:
        private const bool IsDROfficesSchemaEncrypted = false;

        // The XSD resource name:
        private const string DROfficesSchemaResourceName = "Valnenix.PCConfig.ConfigSchema.DROffices.xsd";

        // The target DROffices.dat file name:
        private const string DROfficesFileName = "DROffices.dat";

        #endregion

        #region Private Properties 

        private static DROffices GlobalOffices
        {
            get
            {
                if (globalOffices == null)
                {
                    try
                    {
                        DecryptAndLoadConfiguration();
                    }
                    catch (Exception ex)
                    {
                        Logger.Write(string.Format("Loading DROffices failed: {0}", ex.Message), System.Diagnostics.TraceLevel.Error);
                    }
                }
                return globalOffices;
            }
        }
        #endregion

        #region Public Fields

        // Country array:
        public static DROfficesCountry[] Countries;

        // Office array:
        public static DROfficesOffice[] Offices;

        #endregion

        #region Private Fields

        // Office table for quick access:
        private static Hashtable offices;

        // Dr Offices data store
        private static DROffices globalOffices;

        #endregion

        #region Public Methods

        // Returns all DR offices, keyed by country
        public static Hashtable GetDrOffices()
        {
            if (offices == null && GlobalOffices != null)
            {
                offices = new Hashtable();
                foreach (DROfficesOffice o in GlobalOffices.Offices)
                {
                    offices.Add(o.Country, o);
                }
            }

            return offices;
        }

        #endregion

        #region Helper methods

        public static DROfficesCountry[] GetCountries()
        {
            if (GlobalOffices == null)
                return null;
            else
                return globalOffices.Countries;
        }

        #endregion

        #region Decrypt and Load Configuration

        // Decrypts and loads the DROffices.dat file
        private static void DecryptAndLoadConfiguration()
        {
            // Produce full qualified file name here:
            string outputFileName = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, DROfficesFileName);

            // Prepare the ConfigLoaderData structure:     
            var configLoaderData = new BrandConfigLoaderData()
            {
                // Whether the XML schema is encrypted:
                IsXmlSchemaEncrypted = IsDROfficesSchemaEncrypted,

                // Name of the resource containing the XSD:
                SchemaResourceName = DROfficesSchemaResourceName,

                // Target file name:
                OutputFileName = outputFileName,

                // Most recent encryption key:
                ConfigurationKey = ConfigurationKey,

                // Prev. encryption key (none):  
                PrevConfigurationKey = null,
            };

            globalOffices = new BrandConfigLoader<DROffices>().DecryptAndLoadConfig(configLoaderData);
        }

        #endregion Decrypt and Load Configuration
    }
}

namespace Valnenix.PCConfig
{
    // Class representing the DROffices.xsd schema:
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:DROffices")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:DROffices", IsNullable=false)]
    public class DROffices
    {

        private DROfficesOffice[] officesField;

        private DROfficesCountry[] countriesField;

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Office", IsNullable=false)]
        public DROfficesOffice[] Offices
        {
            get
            {
                return this.officesField;
            }
            set
            {
                this.officesField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Country", IsNullable=false)]
        public DROfficesCountry[] Countries
        {
            get
            {
                return this.countriesField;
            }
            set
            {
                this.countriesField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:DROffices")]
    public class DROfficesCountry
    {

        private string countryField;

        private string countryOfficeField;

        /// <remarks/>
        public string Country
        {
            get
            {
                return this.countryField;
            }
            set
            {
                this.countryField = value;
            }
        }

        /// <remarks/>
        public string CountryOffice
        {
            get
            {
                return this.countryOfficeField;
            }
            set
            {
                this.countryOfficeField = value;
            }
        }
    }
}

/*
 * Adapts this program's callbacks, string resources and application settings to the
 * IRBSConfiguratorUIHelper interface. The constructor captures the three delegates and the parent
 * window once. Each callback is optional, and a missing one is either skipped or answered with a
 * default. Configuration values travel as string arrays: GetConfigurationData flattens a settings
 * entry into one, and SetConfigurationData converts one back into the setting's own type and saves
 * the settings. Licensing checks choose extra agents from the RBS provider name and pass the
 * stored parent window to SharePointClmSecurity.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Windows.Forms;
using Valnenix.CLM.SharedTypes.PowerControlsAgents;
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.Diagnostics;
using Valnenix.PowerControls.SharePoint.RBS.Framework.RBSCommon;
using static Valnenix.PowerControls.SharePoint.RBS.Framework.RBSCommon.RBSCommonSupport;

namespace Valnenix.PowerControls.SharePoint
{
    internal class RBSConfiguratorUIHelper : IRBSConfiguratorUIHelper
    {
        /// <summary>
        /// Any of the three callbacks may be null, and every method that uses one checks for null
        /// before calling it.
        /// </summary>
        private DisplayErrorInvalidContainer displayErrorInvalidContainer;
        private ContinueOpeningWithUnsupportedProviders continueOpeningWithUnsupportedProviders;
        private DisplayConfigurationHelp displayConfigurationHelp;
        /// <summary>
        /// This owner window is passed to the licensing check in ValidateLicensing.
        /// </summary>
        private IWin32Window parent;

        internal RBSConfiguratorUIHelper(DisplayErrorInvalidContainer displayErrorInvalidContainer,
                                         ContinueOpeningWithUnsupportedProviders continueOpeningWithUnsupportedProviders,
                                         DisplayConfigurationHelp displayConfigurationHelp,
                                         IWin32Window parent)
        {
            this.displayErrorInvalidContainer = displayErrorInvalidContainer;
            this.continueOpeningWithUnsupportedProviders = continueOpeningWithUnsupportedProviders;
            this.displayConfigurationHelp = displayConfigurationHelp;
            this.parent = parent;
        } 
        #region IRBSConfiguratorUIHelper Members

        public void FileStream_DisplayInvalidContainer(string filePath, int reason) 
        {
            if (displayErrorInvalidContainer!=null) {
                 displayErrorInvalidContainer(filePath,  reason);
            }
        }

        public bool ContinueOpeningWithUnsupportedProviders(List<string> providerList)
        {
            if (continueOpeningWithUnsupportedProviders != null) {
                return continueOpeningWithUnsupportedProviders(providerList);
            }
            // When no callback is supplied, opening goes ahead as if the user had agreed.
            return true;
        }



        /// <summary>
        /// The resource text goes through StringExpander to replace its tokens, unlike the button
        /// captions further down, which are returned exactly as stored.
        /// </summary>
        public string STR_RBS_UI_GROUPBOX
        {
            get { return StringExpander.ExpandTokenisedString(Properties.Resources.STR_RBS_UI_GROUPBOX); }
        }

        public string STR_RBS_UI_GROUPBOX_NO_X_OF_Y
        {
            get { return StringExpander.ExpandTokenisedString(Properties.Resources.STR_RBS_UI_GROUPBOX_NO_X_OF_Y); }
        }

        /// <summary>
        /// Returns null for a name with no setting and an empty array for a null value. A
        /// StringCollection comes back as a copied array; any other value becomes a single ToString
        /// element, so a bool true gives { "True" }.
        /// </summary>
        public string[] GetConfigurationData(string configId)
        {
            object obj;
            try
            {
                obj = Properties.Settings.Default[configId];
            }
            catch (SettingsPropertyNotFoundException)
            {
                return null;
            }
            if (obj == null) {
                return new string[0];
            }
            if (obj is StringCollection) {
                StringCollection tmp = (StringCollection)obj;
                string[] list=new string[tmp.Count];
                tmp.CopyTo(list, 0);
                return list;
            }
            else if (obj is bool) {
                return new List<string>() { obj.ToString() }.ToArray();
            }
            return new string[] { obj.ToString() };
        }

        /// <summary>
        /// Throws ArgumentException for a null array and returns false for an unknown name or an
        /// unsupported stored type. The StringCollection, int and string paths save the settings
        /// and return true; the bool path returns true whether or not it saves.
        /// </summary>
        public bool SetConfigurationData(string configId, string[] newValue)
        {
            if (newValue == null)
            {
                throw new ArgumentException();
            }
            object oldValue;
            try
            {
                oldValue = Properties.Settings.Default[configId];
            }
            catch (SettingsPropertyNotFoundException)
            {
                return false;
            }

            // A null setting is first given an empty value that matches its declared type, so the
            // type checks below can run. Declared types other than StringCollection and string
            // throw.
            if (oldValue == null) {
                Type valueType = global::Valnenix.PowerControls.SharePoint.Properties.Settings.Default.PropertyValues[configId].Property.PropertyType;
                if (valueType == typeof(StringCollection))
                {
                    global::Valnenix.PowerControls.SharePoint.Properties.Settings.Default[configId] = oldValue = new StringCollection();
                } else if (valueType == typeof(string))
                {
                    global::Valnenix.PowerControls.SharePoint.Properties.Settings.Default[configId] =oldValue =  "";
                }
                else
                {
                    throw new Exception("Unknown uninitialized type in settings file.");
                }
            }

            // The collection held by the settings object is cleared and refilled in place, so it
            // does not need to be assigned back before Save. For example, { "a", "b" } replaces
            // every earlier item.
            if (oldValue is StringCollection) {
                StringCollection oldValueStringCollection = (StringCollection)oldValue;
                oldValueStringCollection.Clear();
                oldValueStringCollection.AddRange(newValue);
                global::Valnenix.PowerControls.SharePoint.Properties.Settings.Default.Save();
                return true;
            }
            else if (oldValue is bool) {
                bool val;
                // An empty array, or text that does not parse such as "yes", leaves the stored
                // bool unchanged and unsaved, yet the method still returns true.
                if (newValue.Length>0 && bool.TryParse(newValue[0], out val))
                {
                    global::Valnenix.PowerControls.SharePoint.Properties.Settings.Default[configId] = val;
                    global::Valnenix.PowerControls.SharePoint.Properties.Settings.Default.Save();
                }
                return true;
            }
            else if (oldValue is int)
            {
                // This needs at least one element, and int.Parse must succeed on the first one;
                // any extra elements are ignored.
                global::Valnenix.PowerControls.SharePoint.Properties.Settings.Default[configId] = int.Parse(newValue[0]);
                global::Valnenix.PowerControls.SharePoint.Properties.Settings.Default.Save();
                return true;
            }
            else if (oldValue is string)
            {
                // An empty array stores ""; only the first element is kept.
                global::Valnenix.PowerControls.SharePoint.Properties.Settings.Default[configId] = newValue.Length > 0 ? newValue[0] : "";
                global::Valnenix.PowerControls.SharePoint.Properties.Settings.Default.Save();
                return true;
            }
            return false;
        }

        public string ButtonNextCaption
        {
            get { return Properties.Resources.STR_CAPTION_BUTTON_NEXT; }
        }

        public string ButtonFinishCaption
        {
            get { return Properties.Resources.STR_CAPTION_BUTTON_FINISH; }
        }
        
        public void DisplayHelp(string rbsProviderName)
        {
            if (displayConfigurationHelp != null) {
                displayConfigurationHelp(rbsProviderName);
            }
        }


        /// <summary>
        /// Provider names are matched ignoring case. StoragePointRBS adds the MetaLogix agent and
        /// StorSimpleBlobStore adds the StorSimple agent, each with its own expanded heading; any
        /// other name is checked with an empty agent list and a null heading.
        /// </summary>
        public bool ValidateLicensing(string rbsProviderName)
        {
            List<PowerControlsAgent> agents = new List<PowerControlsAgent>();
            string agentInactiveHeading = null;
            if (rbsProviderName.Equals("StoragePointRBS", StringComparison.CurrentCultureIgnoreCase)) {
                agents.Add(PowerControlsAgent.MetaLogix);
                agentInactiveHeading = StringExpander.ExpandTokenisedString(Properties.Resources.STR_AGENT_METALOGIX);
            }
            if (rbsProviderName.Equals("StorSimpleBlobStore", StringComparison.CurrentCultureIgnoreCase))
            {
                agents.Add(PowerControlsAgent.StorSimple);
                agentInactiveHeading = StringExpander.ExpandTokenisedString(Properties.Resources.STR_AGENT_STORSIMPLE);
            }
            // Both flags are passed as false here, whereas LicenseProvider passes its caller's
            // warningAllowed value.
            if (!SharePointClmSecurity.ValidateLicensing(parent, agentInactiveHeading, agents, false, false)) {
                return false;
            }
            return true;
        }
        #endregion
    }
}

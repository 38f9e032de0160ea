/*
 * Supplies the string list behind a history combo box from one of two per-user stores: a registry
 * key or a named application setting. The constructor used picks the store. The registry one
 * copies values named "0" to Count-1 into an in-memory collection, and the setting one makes sure
 * the setting holds a collection. Strings hands out that collection, and Save writes it back to
 * the same store.
 */
using System;
using System.Collections.Specialized;
using System.Windows.Forms;

using Microsoft.Win32;

using Valnenix.Controls;
using Valnenix.PowerControls.SharePoint.Properties;

namespace Valnenix.PowerControls.SharePoint
{
	public class HistoryComboProvider : IHistoryComboBoxProvider
	{
		private String settingName;
		private string myRegistryKeyPath;
		private StringCollection myStringCollection;

		public	HistoryComboProvider(String registryKeyPath, bool registry)
		{
			myRegistryKeyPath	=	registryKeyPath;
			myStringCollection	=	new StringCollection();

			// A missing key, or a Count that is not an integer, leaves the list empty.
			using (RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(myRegistryKeyPath))
			{
				if (registryKey != null)
				{
					object countObject	=	registryKey.GetValue("Count");
					if (countObject is int)
					{
						for(int x = 0; x < (int)countObject; x++)
						{
							myStringCollection.Add(registryKey.GetValue(x.ToString()).ToString());
						}
					}
				}
			}
		}

		public			HistoryComboProvider(String settingName)
		{
			this.settingName	=	settingName;
			// Storing an empty collection here makes Strings return a collection instead of null.
			if (Settings.Default[settingName] == null)
			{
				Settings.Default[settingName] = new StringCollection();
			}
		}

		#region	IHistoryComboBoxProvider Members

		StringCollection	IHistoryComboBoxProvider.Strings
		{
			get
			{
				// An empty setting name means the registry constructor built this instance.
				if (String.IsNullOrEmpty(settingName))
				{
					return	myStringCollection;
				}
				else
				{
					return	(StringCollection)Settings.Default[settingName];
				}
			}
		}	// IHistoryComboBoxProvider.Strings

		void	IHistoryComboBoxProvider.Save()
		{
			if (String.IsNullOrEmpty(settingName))
			{
				using (RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(myRegistryKeyPath))
				{
					object	countObject	=	registryKey.GetValue("Count");
					if (countObject is int)
					{
						// Old numbered values are removed before rewriting. With an old Count of 5
						// and a new list of 3, stale values "3" and "4" would otherwise remain.
						for(int x = 0; x < (int)countObject; x++)
						{
							registryKey.DeleteValue(x.ToString());
						}
					}

					for(int x = 0; x < myStringCollection.Count; x++)
					{
						registryKey.SetValue(x.ToString(), myStringCollection[x]);
					}

					registryKey.SetValue("Count", myStringCollection.Count);
				}
			}
			else
			{
				Settings.Default.Save();
			}
		}	// IHistoryComboBoxProvider.Save()

		#endregion
	}	// HistoryComboProvider
}	// Valnenix.PowerControls.SharePoint

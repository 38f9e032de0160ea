using System.Collections.Specialized;

using Microsoft.Win32;

using Valnenix.Controls;
using Valnenix.PowerControls.Sql.Properties;

namespace Valnenix.PowerControls.Sql
{
	/// <summary>
	/// Provides access to a lit of strings stored in the regsitry
	/// </summary>
	public class HistoryComboProvider : IHistoryComboBoxProvider
	{
		private string					settingName;
		private string					myRegistryKeyPath;
		private StringCollection		myStringCollection;

		/// <summary>
		/// Creates a Combo provider that uses the Registry to get and save the strings
		/// </summary>
		/// <param name="registryKeyPath"></param>
		/// <param name="registry"></param>
		public HistoryComboProvider(string registryKeyPath, bool registry)
		{
			myRegistryKeyPath = registryKeyPath;
			myStringCollection = new StringCollection();
			// Reads the values named "0" up to Count-1 under HKCU. A missing key or a non-integer
			// Count gives an empty list.
			using (RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(myRegistryKeyPath))
			{
				if (registryKey != null)
				{
					object count = registryKey.GetValue("Count");
					if (count is int)
					{
						for (int i = 0; i < (int)count; i++)
						{
							// Every index below Count must hold a value, otherwise the null result
							// throws here.
							myStringCollection.Add(registryKey.GetValue(i.ToString()).ToString());
						}
					}
				}
			}
		}

		/// <summary>
		/// Creates a provider that works with the Settings object
		/// </summary>
		/// <param name="settingName"></param>
		public HistoryComboProvider(string settingName)
		{
			// The registry path and list stay null, and everything goes through Settings.Default.
			this.settingName = settingName;
		}

		#region IHistoryComboBoxProvider Members

		StringCollection IHistoryComboBoxProvider.Strings
		{
			get
			{
				// An empty setting name selects registry mode, and Save applies the same test.
				if (string.IsNullOrEmpty(settingName))
					return myStringCollection;
				else
					return (StringCollection)Settings.Default[settingName];

            }
		}

		void IHistoryComboBoxProvider.Save()
		{
			if (string.IsNullOrEmpty(settingName))
			{
				using (RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(myRegistryKeyPath))
				{
					object count = registryKey.GetValue("Count");
					if (count is int)
					{
						// Old entries are deleted first so that a shorter list leaves no stale
						// indexes. DeleteValue throws if one is missing.
						for (int i = 0; i < (int)count; i++)
						{
							registryKey.DeleteValue(i.ToString());
						}
					}
					for (int i = 0; i < myStringCollection.Count; i++)
					{
						registryKey.SetValue(i.ToString(), myStringCollection[i]);
					}
					// Count is written last, after the values it describes.
					registryKey.SetValue("Count", myStringCollection.Count);
				}
			}
			else
			{
				Settings.Default.Save();
			}
		}

		#endregion

	}
}

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Valnenix.PowerControls.Types.SharePoint.Enumerations;

namespace Valnenix.PowerControls.SharePoint.ExportWizard
{
	/// <summary>
	/// Export options
	/// </summary>
	public class ExportOptions
	{
		#region Fields

		/// <summary>
		/// Available options
		/// </summary>
		private List<ExportOption> exportOptions = new List<ExportOption>();

		#endregion

		#region Ctor

		/// <summary>
		/// Create an options object with the options listed
		/// </summary>
		/// <param name="options">Options to add to this object</param>
		public ExportOptions(IEnumerable<ExportOption> options)
		{
			// The incoming options are copied into this object's own list; the option objects
			// themselves are shared, so the wizard's check changes are visible to the caller.
			exportOptions.AddRange(options);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Get the options this object contains
		/// </summary>
		public ReadOnlyCollection<ExportOption> Options
		{
			get
			{
				// Callers can change each option's Check but cannot add or remove options.
				return exportOptions.AsReadOnly();
			}
		}

		/// <summary>
		/// Get flag equivalent of checked options
		/// </summary>
		public ExportFlags Flags
		{
			get
			{
				// With nothing checked the result is None.
				ExportFlags ret = ExportFlags.None;
				foreach (ExportOption option in exportOptions)
				{
					if (option.Check == true)
					{
						// Flags from checked options are combined with OR, so two options sharing
						// a bit give that bit once.
						ret |= option.Flag;
					}
				}
				return ret;
			}
		}

		#endregion
	}
}

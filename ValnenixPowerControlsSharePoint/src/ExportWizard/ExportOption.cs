using System;

using Valnenix.PowerControls.Types.SharePoint.Enumerations;

namespace Valnenix.PowerControls.SharePoint.ExportWizard
{
	/// <summary>
	/// UI option for checkbox list on export form
	/// </summary>
	public class ExportOption
	{
		#region Fields

		/// <summary>
		/// Display action description
		/// </summary>
		private string displayText = string.Empty;
		private ExportFlags flag = ExportFlags.None;
		private bool check;

		#endregion

		#region Ctor

		/// <summary>
		/// Initialise the option object for display in the export wizard
		/// </summary>
		/// <param name="displayText">Text to display in the UI</param>
		/// <param name="flag">Flag denoting the property that this option represents</param>
		/// <param name="check">True if option is checked</param>
		public ExportOption(string displayText, ExportFlags flag, bool check)
		{
			// Validate parameters
			if (String.IsNullOrEmpty(displayText))
			{
				// An empty label would leave a blank item in the options list.
				throw new ArgumentException("displayText must not be null or empty", "displayText");
			}
			if (flag == ExportFlags.None)
			{
				// None contributes nothing when ExportOptions ORs the checked flags together.
				throw new ArgumentException("flag must not be ExportFlags.None", "flag");
			}

			this.displayText = displayText;
			this.flag = flag;
			this.check = check;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Override to display the display text
		/// </summary>
		/// <returns>Display text</returns>
		public override string ToString()
		{
			return displayText;
		}

		/// <summary>
		/// Get display text
		/// </summary>
		public string DisplayText
		{
			get
			{
				return displayText;
			}
		}

		/// <summary>
		/// Get export flag
		/// </summary>
		public ExportFlags Flag
		{
			get
			{
				return flag;
			}
		}

		/// <summary>
		/// Get or set check state
		/// </summary>
		public bool Check
		{
			get
			{
				// Written by the options list and version radios while the wizard runs.
				return check;
			}set
			{
				check = value;
			}
		}

		#endregion
	}
}

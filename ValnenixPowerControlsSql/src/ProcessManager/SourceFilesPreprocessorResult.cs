/*
 * Holds the outcome of source file preprocessing that the preprocessor fills in and returns, with
 * defaults that describe a valid, not yet identified file set.
 */
namespace Valnenix.PowerControls.Sql.ProcessManager
{
	using System;

	using Valnenix.PowerControls.Sql.Enumerations;
	using Valnenix.PowerControls.Sql.Properties;

	public class SourceFilesPreprocessorResult
	{
		#region Properties

		public string Caption { get; set; }
		public string Message { get; set; }
		public PreprocessorValidationResult ValidationResult { get; set; }
		public bool PlayLogs { get; set; }
		public Guid DatabaseGuid { get; set; }
		public string PrimaryFile { get; set; }
		public FileSetType FileSetType { get; set; }
		public bool HasLogsForMdfNdfLdf { get; set; }
		public bool ValidateMdfFileSet { get; set; }
		#endregion

		#region Constructor

		/// <summary>
		/// Defaults mean Valid until a check says otherwise; PlayLogs starts from the
		/// PlayLogsForBAK setting and validation of MDF sets starts enabled.
		/// </summary>
		public SourceFilesPreprocessorResult()
		{
			Caption = string.Empty;
			Message = string.Empty;
			ValidationResult = PreprocessorValidationResult.Valid;
			PlayLogs = Settings.Default.PlayLogsForBAK;
			DatabaseGuid = Guid.Empty;
			PrimaryFile = string.Empty;
			FileSetType = FileSetType.Unknown;
			ValidateMdfFileSet = true;
		}

		#endregion
	}

	public class SourceFilesPreprocessorErrorMessages
	{
		public SourceFilesPreprocessorErrorMessages()
		{
		}
	}
}

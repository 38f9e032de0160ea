using System;

namespace Valnenix.PowerControls.SharePoint.ProcessManager
{
  /// <summary>
  /// Args for progress updates
  /// </summary>
  public class ProgressUpdatedEventArgs: EventArgs
  {
    #region constructors

    /// <summary>
    /// constructor
    /// </summary>
    /// <param name="id">The unique identifier.</param>
    /// <param name="status">Text describing status of the process.</param>
    /// <param name="percentageComplete">Percentage of the process complete.</param>
    public ProgressUpdatedEventArgs(int id, string status, int percentageComplete)
    {
      // Values are stored exactly as passed. Percentage is not limited to any range and status may
      // be null.
      this.id = id;
      this.status = status;
      this.percentageComplete = percentageComplete;
    }

    #endregion

    #region public methods

    /// <summary>
    /// Gets the id.
    /// </summary>
    public int Id { get { return id; } }

    /// <summary>
    /// Gets the percentage complete.
    /// </summary>
    public int PercentageComplete { get { return percentageComplete; } }

    /// <summary>
    /// Gets the status.
    /// </summary>
    public string Status { get { return status; } }

    #endregion

    #region private fields

    private string status;
    private int percentageComplete;
    /// <summary>
    /// This starting value is always replaced in the constructor.
    /// </summary>
    private int id = int.MaxValue;

    #endregion
  }
}

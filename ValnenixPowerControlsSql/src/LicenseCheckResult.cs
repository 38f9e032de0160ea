/*
 * Three-level outcome ordered Success, Warning, Failure and valued 0 to 2, so Success is the
 * default.
 */
namespace Valnenix.PowerControls.Sql
{
    public enum LicenseCheckResult
    {
        Success,
        Warning,
        Failure
    }
}

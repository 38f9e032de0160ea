/*
 * Holds a license file name and an optional starting directory.
 */
namespace Valnenix.CLM
{
    public class LicenseFilePathInfo
    {
        public string FileName { get; set; }
        public string InitialDirectory { get; set; }
    }
}

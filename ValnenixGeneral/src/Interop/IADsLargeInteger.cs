using System.Runtime.InteropServices;

namespace ActiveDs
{
    /// <summary>
    /// The ADSI large-integer COM interface (activeds.dll type library) through which directory
    /// entries hand out 64-bit attribute values as two 32-bit halves.
    /// </summary>
    [ComImport]
    [Guid("9068270B-0939-11D1-8BE1-00C04FD8D503")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IADsLargeInteger
    {
        [DispId(2)]
        int HighPart { get; set; }

        [DispId(3)]
        int LowPart { get; set; }
    }
}

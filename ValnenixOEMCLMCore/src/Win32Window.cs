using System.Windows.Forms;


namespace Valnenix.OEM.CLM.Core
{
    /// <summary>
    /// Implements an interface to the Win 32 window class that can be used for 
    /// dialog parents. The only real responsibility is to expose the underlying 
    /// window HWND through the Handle property.
    /// </summary>
    public class Win32Window : IWin32Window
    {
        /// <summary>
        /// Wraps a raw HWND so it can be passed wherever an IWin32Window dialog owner is expected.
        /// </summary>
        public Win32Window(System.IntPtr handle)
        {
            // The handle is stored as given; zero or a closed window is not checked here.
            Handle = handle;
        }

        /// <summary>
        /// Gets or sets the window handle.
        /// </summary>
        /// <remarks>This is also exposed through the IWin32Window interface.</remarks>
        public System.IntPtr Handle { get; set; }
    }
}

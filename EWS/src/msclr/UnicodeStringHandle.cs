/*
 * Copies a managed string into unmanaged memory as null-terminated UTF-16 and hands the native
 * pointer to the caller through the ushort** slot. The block stays valid until Dispose frees it
 * with FreeHGlobal.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
namespace msclr
{
	namespace interop
	{
		class UnicodeStringHandle : context_node_base, System.IDisposable
        {
            private IntPtr _ip;
            public unsafe UnicodeStringHandle ( ushort ** _to_object, string _from_object)
            {
                // Allocates (length + 1) * 2 bytes, so "abc" takes 8. A null string yields
                // IntPtr.Zero, the caller receives a null pointer, and cleanup then skips the
                // free.
                IntPtr _temp = System.Runtime.InteropServices.Marshal.StringToHGlobalUni (_from_object);
                _ip = _temp;
                *_to_object = (ushort *)((void*)_ip);
            }
            private void _cleanup_unmanaged()
            {
                _cleanup();
            }
            private void _cleanup()
            {
                if (this._ip != System.IntPtr.Zero) {
                    System.Runtime.InteropServices.Marshal.FreeHGlobal (this._ip);
                }
            }
            [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions] 
            protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
            {
                // Both branches free the same block, so the memory is released whether or not
                // disposing is set.
                if (disposing) {
                    _cleanup();
                } else {
                    _cleanup();
                }
            }
            public void Dispose()
            {
                this.Dispose (true);
                System.GC.SuppressFinalize (this);
            }
        }
	}
}

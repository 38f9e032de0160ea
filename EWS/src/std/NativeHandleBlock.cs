/*
 * Reads the 32-bit value at byte offset 4 of an 8-byte native block and, if it is nonzero, passes
 * it to Module1.ewi.
 */
#pragma warning disable 0465
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
namespace std
{
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	[NativeCppClass]
	internal struct NativeHandleBlock
	{
        [SpecialName]
        public unsafe static void ReleaseNativeHandle(std.NativeHandleBlock* block)
        {
            // The value is read as unsigned, so a stored -1 becomes 4294967295 and still passes
            // the nonzero check.
            uint num = (uint)(*(int*)((IntPtr)block + 4));
            if (num > 0u)
            {
                Module1.ewi(num);
            }
        }
	}
}

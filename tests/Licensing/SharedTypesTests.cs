/*
 * Checks the registry helpers end to end. A key is made under HKLM with the managed registry API,
 * then opened for writing through the 32-bit view, given a three-byte binary value and closed. It
 * is then reopened to read the value back, and a missing subkey is opened through the 64-bit view.
 */
using System;
using Microsoft.Win32;
using Valnenix.CLM.SharedTypes;
using Xunit;

namespace Valnenix.Tests.Licensing
{
    public class SharedTypesTests
    {
        [Fact]
        public void RegistryNativeMethods_WritesAndReadsBinaryValueOfAnExistingKey()
        {
            const string path = @"SOFTWARE\Valnenix\Tests\RegistryNativeMethods";
            // The key is made here, or opened if it is already there, so the native open below
            // finds it. Its managed handle is closed at once because only native handles are used
            // after this.
            Registry.LocalMachine.CreateSubKey(path).Close();

            var writeHandle = RegistryNativeMethods.OpenRegistryKeyFor32BitApplication(path, true);
            Assert.NotEqual(UIntPtr.Zero, writeHandle);
            // Zero is the result expected from both the write and the close.
            Assert.Equal(0u, RegistryNativeMethods.SetRegistryDataBinary(writeHandle, "Data", new byte[] { 1, 2, 3 }));
            Assert.Equal(0, RegistryNativeMethods.RegCloseKey(writeHandle));

            // Opened without the second argument for reading; the finally block closes this handle
            // even when an assertion fails.
            var readHandle = RegistryNativeMethods.OpenRegistryKeyFor32BitApplication(path);
            try
            {
                // With 16 passed as the last argument the read still returns exactly the three
                // stored bytes, and a value name that does not exist gives null.
                Assert.Equal(new byte[] { 1, 2, 3 }, RegistryNativeMethods.GetRegistryDataBinary(readHandle, "Data", 16));
                Assert.Null(RegistryNativeMethods.GetRegistryDataBinary(readHandle, "Missing", 16));
            }
            finally
            {
                RegistryNativeMethods.RegCloseKey(readHandle);
            }

            // Opening a key that isn't there gives the zero handle, not an exception.
            Assert.Equal(UIntPtr.Zero, RegistryNativeMethods.OpenRegistryKeyFor64BitApplication(path + @"\NotThere"));
        }
    }
}

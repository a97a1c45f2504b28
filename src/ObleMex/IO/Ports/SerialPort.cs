/*
 * Lists serial port names from the values of the Hardware\DEVICEMAP\SERIALCOMM key in the local
 * machine hive, using advapi32 calls. It opens the key and enumerates its values by index until
 * the enumeration reports no more items. Each value's data is decoded as a port name, and the key
 * is closed in a finally block.
 */
namespace ObleMex.IO.Ports
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Text;

    using Microsoft.Win32;

    /// <summary>
    /// Emulate the serial port managment API of .NET
    /// </summary>
    public class SerialPort
    {
        private const short ErrorSuccess = 0x00;
        private const short ErrorNoMoreItems = 0x103;

        private static UIntPtr HiveKeyLocalMachine => new UIntPtr(0x80000002);

        /// <summary>
        /// Gets an array of serial port names for the current computer.
        /// </summary>
        /// <returns>An array of serial port names for the current computer.</returns>
        public static string[] GetPortNames()
        {
            var names = new List<string>();

            UIntPtr keyHandle = UIntPtr.Zero;
            // A non-zero result from RegOpenKey means the key could not be opened, and an empty
            // array is returned.
            if (NativeMethods.RegOpenKey(HiveKeyLocalMachine, @"Hardware\DEVICEMAP\SERIALCOMM", ref keyHandle) == 0)
            {
                try
                {
                    StringBuilder lpValueName;
                    uint lpcbValueName, lpcbData;
                    byte[] lpData;
                    int enumResult;
                    uint dwIndex = 0;

                    enumResult = 0;
                    while (enumResult != ErrorNoMoreItems)
                    {
                        // The size arguments are in/out: they go in as buffer capacities and come
                        // back as the lengths written. They are therefore reset to 255 before
                        // every call.
                        lpValueName = new StringBuilder(255);
                        lpcbValueName = 255;
                        lpData = new byte[255];
                        lpcbData = 255;

                        enumResult = NativeMethods.RegEnumValue(keyHandle, dwIndex, lpValueName, ref lpcbValueName, 0, 0, lpData, ref lpcbData);
                        // Values with no data are skipped, but the index still advances so
                        // enumeration moves on to the next value.
                        if (enumResult == ErrorSuccess && lpcbData > 0)
                        {
                            // The data is decoded as UTF-8, then trimmed of whitespace and of NUL
                            // characters, which strips a terminating NUL the counted data can
                            // include.
                            string portName = Encoding.UTF8.GetString(lpData, 0, (int)lpcbData).Trim().Trim(new char[1]);
                            names.Add(portName);
                        }

                        dwIndex++;
                    }
                }
                finally
                {
                    // This runs even if enumeration throws, so the key handle is always released.
                    NativeMethods.RegCloseKey(keyHandle);
                }
            }

            return names.ToArray();
        }

        /// <summary>
        /// Advapi32 registry interop methods.
        /// </summary>
        private static class NativeMethods
        {
            [DllImport("advapi32.dll", SetLastError = true)]
            public static extern int RegOpenKey(UIntPtr rootKey, string subKey, ref UIntPtr keyHandle);

            [DllImport("advapi32.dll", SetLastError = true)]
            public static extern int RegCloseKey(UIntPtr keyHandle);

            [DllImport("advapi32.dll", EntryPoint = "RegEnumValueA", CharSet = CharSet.Ansi, SetLastError = true)]
            public static extern int RegEnumValue(
                UIntPtr keyHandle, uint dwIndex, StringBuilder valueName, ref uint valueNameCharacterLength, uint reserved, uint type, byte[] lpData, ref uint lpcbData);
        }
    }
}

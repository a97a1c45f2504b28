using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ObleMex.Rfid.Connection
{
    /// <summary>
    /// A serial port of this computer.
    /// </summary>
    public class CommunicationsPort
    {
        public CommunicationsPort(string deviceName)
        {
            this.DeviceName = deviceName;
        }

        public string DeviceName { get; private set; }
    }

    /// <summary>
    /// Enumerates the serial ports of this computer. On Windows the names come from the registry;
    /// elsewhere, where advapi32 does not exist, from the framework's own list.
    /// </summary>
    public class DesktopPortEnumerator : IEnumerable<CommunicationsPort>
    {
        public IEnumerator<CommunicationsPort> GetEnumerator()
        {
            string[] names = Environment.OSVersion.Platform == PlatformID.Win32NT
                ? ObleMex.IO.Ports.SerialPort.GetPortNames()
                : System.IO.Ports.SerialPort.GetPortNames();

            return names.Select(name => new CommunicationsPort(name)).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ObleMex.Rfid.Connection;

namespace ObleMex.DeviceChange
{
    /// <summary>
    /// Tells when a serial port appears or goes away. There is no device-change message under Mono,
    /// so the port names are compared about once a second on a Windows Forms timer, and the events
    /// arrive on the thread that created the watcher.
    /// </summary>
    public class DeviceWatcher : IDisposable
    {
        private readonly Timer timer = new Timer { Interval = 1000 };
        private HashSet<string> portNames;

        public DeviceWatcher(bool watch)
        {
            this.timer.Tick += (sender, e) => this.ComparePorts();
            this.timer.Enabled = watch;
        }

        public event EventHandler<DeviceChangeEventArgs> DeviceChanged;

        public event EventHandler<DeviceChangeEventArgs> PortChanged;

        public void Dispose()
        {
            this.timer.Dispose();
        }

        /// <summary>
        /// The first look only records the ports that are there.
        /// </summary>
        private void ComparePorts()
        {
            var now = new HashSet<string>(new DesktopPortEnumerator().Select(x => x.DeviceName));
            if (this.portNames != null)
            {
                foreach (string name in now.Except(this.portNames))
                {
                    this.Raise(name, true);
                }

                foreach (string name in this.portNames.Except(now))
                {
                    this.Raise(name, false);
                }
            }

            this.portNames = now;
        }

        private void Raise(string name, bool isArrived)
        {
            var e = new DeviceChangeEventArgs(name, isArrived);
            this.OnEvent(this.DeviceChanged, e);
            this.OnEvent(this.PortChanged, e);
        }
    }

    public class DeviceChangeEventArgs : EventArgs
    {
        public DeviceChangeEventArgs(string name, bool isArrived)
        {
            this.Name = name;
            this.IsArrived = isArrived;
        }

        public string Name { get; private set; }

        public bool IsArrived { get; private set; }
    }
}

/*
 * In-memory ISettings for tests: the properties keep whatever the test sets, and Save only counts
 * its calls in Saved, so a test can check whether the view model saved.
 */
using FirmwareLoader.Services;

namespace FirmwareLoader.Tests.FirmwareLoader
{
    internal class FakeSettings : ISettings
    {
        public string PortName { get; set; }

        public bool IsBluetoothResetEnabled { get; set; }

        public string BluetoothResetMode { get; set; }

        public string SynchroniseClock { get; set; }

        public string Filename { get; set; }

        public int Saved { get; private set; }

        public void Save()
        {
            this.Saved++;
        }
    }
}

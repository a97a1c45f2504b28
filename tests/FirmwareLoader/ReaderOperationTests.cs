using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using FirmwareLoader.Services;
using FirmwareLoader.ViewModels;
using log4net.Appender;
using log4net.Config;
using ObleMex.FirmwareLoader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FirmwareLoader.Tests.FirmwareLoader
{
    /// <summary>
    /// Each reader operation through DownloaderViewModel's commands, as MainForm calls them, against
    /// the stand-in reader. The messages are read from the log that DownloadContextViewModel writes.
    /// </summary>
    public class ReaderOperationTests
    {
        /// <summary>
        /// One appender serves every test. With parallelization off, the Clear in Run leaves only
        /// the events of the current command.
        /// </summary>
        private static readonly MemoryAppender Messages = new MemoryAppender();

        static ReaderOperationTests()
        {
            // BasicConfigurator attaches the appender to the root logger, so events from every
            // logger reach it.
            BasicConfigurator.Configure(Messages);
        }

        private static List<string> Run(DownloaderViewModel viewModel, Action command)
        {
            Messages.Clear();
            DownloaderViewModelTests.Run(viewModel, command);
            // Substring(9) drops the nine-character "Message: " prefix: "Message: Operation
            // completed" becomes "Operation completed". Events without the prefix are discarded.
            return Messages.GetEvents()
                .Select(e => e.RenderedMessage)
                .Where(m => m.StartsWith("Message: ", StringComparison.Ordinal))
                .Select(m => m.Substring(9))
                .ToList();
        }

        private static string Firmware(int blocks)
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pff");
            // Seeding with the block count makes each size repeatable. Five blocks give 1080
            // random bytes, a whole number of 216-byte blocks.
            var random = new Random(blocks);
            byte[] data = new byte[216 * blocks];
            random.NextBytes(data);
            File.WriteAllBytes(file, data);
            return file;
        }

        private static DownloaderViewModel ViewModel(StandInReader reader, string file, bool bluetoothReset = false, string mode = "None", bool clock = false)
        {
            // SynchroniseClock is stored as text: clock.ToString() gives "True" or "False", which
            // the constructor parses back.
            var settings = new FakeSettings { PortName = reader.Port, Filename = file, IsBluetoothResetEnabled = bluetoothReset, BluetoothResetMode = mode, SynchroniseClock = clock.ToString() };
            return new DownloaderViewModel(settings, new TargetInformation());
        }

        [Fact]
        public void DownloadToAnAsciiTwoReaderWaitsForTheRebootThenResetsBluetoothAndSetsTheClock()
        {
            string file = Firmware(5);
            using (var reader = new StandInReader("1166000123"))
            {
                var viewModel = ViewModel(reader, file, true, "Spp", true);
                var messages = Run(viewModel, viewModel.DownloadFileCommand_Execute);

                Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(reader.ImageFile));
                Assert.Equal(100, viewModel.PercentComplete);
                Assert.Contains("Serial number: 1166000123", messages);
                Assert.Contains("Waiting for the reader to reboot", messages);
                Assert.Contains("Resetting Bluetooth to SPP mode", messages);
                Assert.Contains("Bluetooth address: 00:1C:97:00:01:23", messages);
                Assert.Contains(messages, m => m.StartsWith("Reader time set to", StringComparison.Ordinal));
                // The success message comes second to last and the Bluetooth reset result last.
                Assert.StartsWith("Download successful: ", messages[messages.Count - 2]);
                Assert.StartsWith("Bluetooth was reset", messages.Last());
                Assert.Contains(".en -gb yes", reader.Log);
            }

            File.Delete(file);
        }

        [Fact]
        public void DownloadToAn1128AssessesLowPowerOperationOnce()
        {
            string file = Firmware(3);
            using (var reader = new StandInReader("1128000456"))
            {
                var viewModel = ViewModel(reader, file);

                var first = Run(viewModel, viewModel.DownloadFileCommand_Execute);
                Assert.Contains("Low power operation: Modified", first);
                Assert.StartsWith("Download successful: ", first.Last());
                Assert.Contains("write register 0FFF = 54534C00", reader.Log);
                Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(reader.ImageFile));

                var second = Run(viewModel, viewModel.DownloadFileCommand_Execute);
                Assert.Contains("Low power operation: AlreadyModified", second);
                Assert.StartsWith("Download successful: ", second.Last());
            }

            File.Delete(file);
        }

        [Fact]
        public void DownloadToA1097WritesItsSerialNumberBack()
        {
            string file = Firmware(4);
            using (var reader = new StandInReader("1097000789"))
            {
                var viewModel = ViewModel(reader, file);
                var messages = Run(viewModel, viewModel.DownloadFileCommand_Execute);

                Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(reader.ImageFile));
                Assert.Equal("Firmware: V1.0.0.0", messages.Last());
                // The port is reopened with a new Downloader after the view model finishes, to
                // read back the serial number and firmware version the unit now reports.
                using (var target = new Downloader(reader.Port))
                {
                    Assert.Equal("1097000789", target.GetCyneniaSerialNumber());
                    Assert.Equal(4, target.GetCyneniaFirmwareVersion().Minor);
                }
            }

            File.Delete(file);
        }

        [Fact]
        public void BluetoothResetShowsTheAddressOrTheReadersRefusal()
        {
            using (var reader = new StandInReader("2166000321", "hid spp"))
            {
                var viewModel = ViewModel(reader, null);

                var hid = Run(viewModel, viewModel.ResetBluetoothToHidCommand_Execute);
                Assert.Contains("Resetting Bluetooth to HID mode", hid);
                Assert.Contains("Bluetooth name: Reader 2166000321 HID", hid);
                Assert.Equal("Operation completed", hid.Last());

                var spp = Run(viewModel, viewModel.ResetBluetoothToSppCommand_Execute);
                Assert.Contains("Bluetooth address: 00:1C:97:00:03:21", spp);

                var hii = Run(viewModel, viewModel.ResetBluetoothToHiiCommand_Execute);
                Assert.Contains("Resetting Bluetooth to HII mode", hii);
                Assert.Contains("*** Loading the latest Bluetooth firmware using the Bluetooth firmware loader may resolve this issue ***", hii);
                Assert.Equal("ERROR: failed to reset bluetooth", hii.Last());
            }
        }

        [Fact]
        public void SynchroniseClockShowsTheReadersTimeBeforeAndAfter()
        {
            using (var reader = new StandInReader("1153000111"))
            {
                var viewModel = ViewModel(reader, null);
                var messages = Run(viewModel, viewModel.SynchroniseClockCommand_Execute);

                DateTime before = DateTime.Parse(messages.Single(m => m.StartsWith("Reader current time ", StringComparison.Ordinal)).Substring(20), CultureInfo.CurrentCulture);
                DateTime after = DateTime.Parse(messages.Single(m => m.StartsWith("Reader time set to ", StringComparison.Ordinal)).Substring(19), CultureInfo.CurrentCulture);
                Assert.True(DateTime.Now.Subtract(before).TotalHours > 1);
                Assert.True(Math.Abs(DateTime.Now.Subtract(after).TotalSeconds) < 60);
                Assert.Equal("Operation completed", messages.Last());
            }
        }

        [Fact]
        public void CancelStopsTheDownloadAtTheNextCheck()
        {
            // 5000 blocks, 1,080,000 bytes, keep the download running long enough to cancel it
            // partway.
            string file = Firmware(5000);
            using (var reader = new StandInReader("1173000222"))
            {
                var viewModel = ViewModel(reader, file);
                var messages = Run(viewModel, () =>
                {
                    viewModel.DownloadFileCommand_Execute();
                    DateTime start = DateTime.Now;
                    // Spins until the first progress appears, for at most 60 seconds, so the
                    // cancel lands during the transfer and not before it starts.
                    while (viewModel.PercentComplete == 0 && DateTime.Now.Subtract(start).TotalSeconds < 60)
                    {
                    }

                    viewModel.CancelCommand_Execute();
                });

                Assert.Equal("ERROR: User cancelled", messages.Last());
                Assert.False(File.Exists(reader.ImageFile));
            }

            File.Delete(file);
        }
    }
}

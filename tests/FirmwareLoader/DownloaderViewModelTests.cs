/*
 * Tests DownloaderViewModel's own behaviour without a reader: how stored settings are parsed, how
 * the Bluetooth mode toggles interact, how port arrival and removal change the selection, and how
 * a bad file stops a download. It also checks the order in which DownloadHelper.IsValidFileName
 * tests a file name. Run is shared with ReaderOperationTests, which uses it to wait for commands
 * that talk to a reader.
 */
using System;
using System.IO;
using System.Threading;
using FirmwareLoader.Services;
using FirmwareLoader.ViewModels;
using ObleMex.AsciiProtocolLite;
using Xunit;

namespace FirmwareLoader.Tests.FirmwareLoader
{
    public class DownloaderViewModelTests
    {
        /// <summary>
        /// Runs a command, which works on the thread pool, and waits for it to end: messages are
        /// only set once it is busy.
        /// </summary>
        internal static void Run(DownloaderViewModel viewModel, Action command)
        {
            // Clearing Message first lets the wait below tell a new message from one left by an
            // earlier command; without it the loop could end before the command had started.
            viewModel.Message = string.Empty;
            command();
            DateTime start = DateTime.Now;
            // The wait also continues while Message is empty, because the command can return
            // before IsBusy turns true. It is capped at 300 seconds, so a hung command ends the
            // wait and the assertions that follow fail instead of the run hanging.
            while ((viewModel.IsBusy || string.IsNullOrEmpty(viewModel.Message)) && DateTime.Now.Subtract(start).TotalSeconds < 300)
            {
                Thread.Sleep(50);
            }
        }

        [Fact]
        public void ConstructorAppliesTheStoredSettings()
        {
            // Settings hold text: "Hii" has to parse to the enum member and "True" to a bool.
            var settings = new FakeSettings { PortName = "/dev/ttyUSB3", BluetoothResetMode = "Hii", SynchroniseClock = "True" };
            var viewModel = new DownloaderViewModel(settings, new TargetInformation());

            Assert.Equal("/dev/ttyUSB3", viewModel.PortName);
            Assert.Equal(BluetoothResetMode.Hii, viewModel.BluetoothResetMode);
            Assert.True(viewModel.IsBluetoothResetModeHii);
            Assert.True(viewModel.SynchroniseClock);

            // Empty FakeSettings leave every property null, which the constructor turns into None
            // and false.
            var defaults = new DownloaderViewModel(new FakeSettings(), new TargetInformation());
            Assert.Equal(BluetoothResetMode.None, defaults.BluetoothResetMode);
            Assert.False(defaults.SynchroniseClock);

            // A mode name that isn't an enum member gives ArgumentException, and clock text that
            // isn't a boolean gives FormatException, both thrown from the constructor.
            Assert.Throws<ArgumentException>(() => new DownloaderViewModel(new FakeSettings { BluetoothResetMode = "Pairing" }, new TargetInformation()));
            Assert.Throws<FormatException>(() => new DownloaderViewModel(new FakeSettings { SynchroniseClock = "yes" }, new TargetInformation()));
        }

        [Fact]
        public void ToggleSelectsAModeAndClearsItWhenChosenAgain()
        {
            var viewModel = new DownloaderViewModel(new FakeSettings(), new TargetInformation());

            // Choosing another mode replaces the current one, and choosing the selected mode again
            // clears it to None.
            viewModel.ToggleBluetoothHidModeCommand_Execute();
            Assert.True(viewModel.IsBluetoothResetModeHid);
            viewModel.ToggleBluetoothSppModeCommand_Execute();
            Assert.Equal(BluetoothResetMode.Spp, viewModel.BluetoothResetMode);
            Assert.False(viewModel.IsBluetoothResetModeHid);
            viewModel.ToggleBluetoothSppModeCommand_Execute();
            Assert.Equal(BluetoothResetMode.None, viewModel.BluetoothResetMode);

            viewModel.ToggleBluetoothResetEnabledCommand_Execute();
            Assert.True(viewModel.IsBluetoothResetEnabled);
        }

        [Fact]
        public void AnArrivingPortIsSelectedAndARemovedOneIsKept()
        {
            var viewModel = new DownloaderViewModel(new FakeSettings(), new TargetInformation());

            viewModel.PortChanged("/dev/ttyUSB5", true);
            Assert.Equal("/dev/ttyUSB5", viewModel.PortName);
            Assert.Equal("Port /dev/ttyUSB5 arrived", viewModel.Message);

            // Removing the selected port leaves PortName as it was.
            viewModel.PortChanged("/dev/ttyUSB5", false);
            Assert.Equal("/dev/ttyUSB5", viewModel.PortName);
        }

        [Fact]
        public void DownloadOfAnInvalidFileReportsAnErrorWithoutSavingSettings()
        {
            var settings = new FakeSettings();
            var viewModel = new DownloaderViewModel(settings, new TargetInformation());
            // Setting FileName validates it at once, so the message is set before any download
            // starts.
            viewModel.FileName = "firmware.txt";
            Assert.Equal("File is not valid. Please select a valid file to download", viewModel.Message);

            Run(viewModel, viewModel.DownloadFileCommand_Execute);

            Assert.Equal("ERROR: Please specify a PFF file", viewModel.Message);
            // A rejected download still ends at 100 percent, and Saved staying 0 shows that no
            // Save call was made.
            Assert.Equal(100, viewModel.PercentComplete);
            Assert.Equal(0, settings.Saved);
        }

        [Fact]
        public void FileNamesAreCheckedInOrder()
        {
            // A new GUID name that doesn't exist yet, with an upper-case extension.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".PFF");
            // With the second argument true, each failed check throws its own exception:
            // ArgumentException for an empty name or a wrong extension, and FileNotFoundException
            // for a missing file. With false it returns false instead.
            Assert.Throws<ArgumentException>(() => DownloadHelper.IsValidFileName(string.Empty, true));
            Assert.Throws<ArgumentException>(() => DownloadHelper.IsValidFileName("firmware.bin", true));
            Assert.Throws<FileNotFoundException>(() => DownloadHelper.IsValidFileName(file, true));
            Assert.False(DownloadHelper.IsValidFileName(file, false));

            // 216 bytes make exactly one block.
            File.WriteAllBytes(file, new byte[216]);
            try
            {
                Assert.True(DownloadHelper.IsValidFileName(file, true));
                // Holding the file open with FileShare.None stops the check from opening it, so it
                // returns false or throws IOException.
                using (File.Open(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                    Assert.False(DownloadHelper.IsValidFileName(file, false));
                    Assert.Throws<IOException>(() => DownloadHelper.IsValidFileName(file, true));
                }
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}

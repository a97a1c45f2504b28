/*
 * Needs a real window system and message loop. The first test opens MainForm and compares its
 * controls with the shared Service.DownloaderViewModel. The second runs a DeviceWatcher on its own
 * message-loop thread, creates a pseudo-terminal with socat, and waits for the watcher to report
 * that port arriving.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using FirmwareLoader.Views;
using ObleMex.DeviceChange;
using Xunit;

namespace FirmwareLoader.Tests.FirmwareLoader
{
    /// <summary>
    /// These need a display: the README's test command runs under xvfb-run.
    /// </summary>
    public class WindowTests
    {
        [Fact]
        public void MainWindowOpensOnTheViewModel()
        {
            // The form's controls are compared with this same instance, so a port announced before
            // the form exists must appear in its combo box and status label.
            var viewModel = Service.DownloaderViewModel;
            viewModel.PortChanged("/dev/ttyUSB6", true);

            using (var form = new MainForm())
            {
                form.Show();
                // DoEvents processes pending messages so the controls are filled before they are
                // read.
                Application.DoEvents();

                var ports = (ComboBox)form.Controls.Find("portComboBox", true).Single();
                Assert.Equal(viewModel.PortNames, ports.Items.Cast<string>());
                Assert.Equal("/dev/ttyUSB6", ports.Text);
                Assert.Equal("Port /dev/ttyUSB6 arrived", form.Controls.Find("statusLabel", true).Single().Text);
                Assert.Equal(viewModel.IsBluetoothResetEnabled, ((CheckBox)form.Controls.Find("bluetoothResetCheckBox", true).Single()).Checked);
                form.Close();
            }
        }

        [Fact]
        public void DeviceWatcherRaisesPortChangedForAPortThatAppears()
        {
            // Derives a port between 40 and 89 from the process id. This keeps it clear of
            // StandInReader's ports from 101 upward.
            string port = "/dev/ttyUSB" + (40 + (Process.GetCurrentProcess().Id % 50));
            string arrived = null;
            Process socat = null;
            File.Delete(port);
            var thread = new Thread(() =>
            {
                // Windows Forms timers tick only on a thread running a message loop, hence
                // Application.Run on this thread. The stop timer ends the loop after 20 seconds if
                // the port never appears.
                using (var watcher = new DeviceWatcher(true))
                using (var appear = new System.Windows.Forms.Timer { Interval = 1500, Enabled = true })
                using (var stop = new System.Windows.Forms.Timer { Interval = 20000, Enabled = true })
                {
                    watcher.PortChanged += (s, e) =>
                    {
                        if (e.Name == port && e.IsArrived)
                        {
                            arrived = e.Name;
                            Application.ExitThread();
                        }
                    };

                    // Ticks after the watcher's first look, which only records the ports there.
                    appear.Tick += (s, e) =>
                    {
                        appear.Enabled = false;
                        // socat creates a pseudo-terminal linked at the port path. "sleep 30"
                        // keeps it open until the watcher has seen it.
                        socat = Process.Start("socat", "pty,link=" + port + ",rawer SYSTEM:'sleep 30'");
                    };
                    stop.Tick += (s, e) => Application.ExitThread();
                    Application.Run();
                }
            });
            thread.Start();
            thread.Join();
            // socat is still null if the appear timer never ticked.
            socat?.Kill();
            File.Delete(port);

            Assert.Equal(port, arrived);
        }
    }
}

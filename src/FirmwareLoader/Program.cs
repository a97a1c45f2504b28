using System;
using System.Windows.Forms;
using log4net;
using log4net.Config;
using System.IO;
using static System.Environment;
using ObleMex.DeviceChange;

namespace FirmwareLoader
{
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            // Set log4net log file location in the users data directory.
            GlobalContext.Properties["PerUserRollingLogFileName"] = Path.Combine(Application.LocalUserAppDataPath, "rolling-log.txt");
            // Set log4net log download log file location to the users Documents folder
            GlobalContext.Properties["LogFileName"] = Path.Combine(GetFolderPath(SpecialFolder.Personal), "LastDownloadLog.txt");
            // Apply current set of settings to logger
            XmlConfigurator.Configure();
            // Create a logger for use in this class
            ILog log = LogManager.GetLogger(typeof(Program));

            log.Info("-- App Started --");

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Port changes reach the view model only while the main form runs; disposing the
            // watcher afterwards stops further events.
            using (var deviceWatcher = new DeviceWatcher(true))
            {
                deviceWatcher.DeviceChanged += delegate (object s, DeviceChangeEventArgs e)
                {
                };
                deviceWatcher.PortChanged += delegate (object s, DeviceChangeEventArgs e)
                {
                    // This handler may reach the view model before the form does, so the first
                    // call can create it.
                    Service.DownloaderViewModel.PortChanged(e.Name, e.IsArrived);
                };
                Application.Run(new Views.MainForm());
            }
            // Shutdown runs after the watcher is disposed, so late port events can still log
            // before the appenders close.
            log.Info("-- App Ended --");
            LogManager.Shutdown();
        }
    }
}

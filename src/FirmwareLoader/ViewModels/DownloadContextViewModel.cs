/*
 * Holds the progress state of one operation (alert flag, cancel request, status message and
 * percent complete) and logs each change through log4net. DownloaderViewModel inherits it and
 * passes itself to DownloaderService as the IDownloadContext, so what the service reports lands in
 * these bound properties.
 */
namespace FirmwareLoader.ViewModels
{
    using log4net;
    using System.Windows.Forms;
    using ObleMex.FirmwareLoader;
    using ObleMex.ViewModels;

    public class DownloadContextViewModel : ViewModelBase, IDownloadContext
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(DownloadContextViewModel));
        private bool isAlert;
        private bool isCancelled;
        private string message;
        private int percentComplete;

        public DownloadContextViewModel()
        {
        }

        public bool IsAlert
        {
            get
            {
                return this.isAlert;
            }
            set
            {
                // Logged on every assignment, even when the value is unchanged; the other setters
                // do the same except PercentComplete.
                log.Info($"IsAlert: {value}");
                this.SetProperty(ref this.isAlert, value, "IsAlert");
            }
        }

        public bool IsCancelled
        {
            get
            {
                return this.isCancelled;
            }
            set
            {
                log.Info($"IsCancelled: {value}");
                this.SetProperty(ref this.isCancelled, value, "IsCancelled");
            }
        }

        public string Message
        {
            get
            {
                return this.message;
            }
            set
            {
                log.Info("Message: " + value);
                this.SetProperty(ref this.message, value, "Message");
            }
        }

        public int PercentComplete
        {
            get
            {
                return this.percentComplete;
            }
            set
            {
                // Logs only when SetProperty reports a change, so repeated progress updates with
                // the same number, such as 40 then 40, write one log line.
                if (this.SetProperty(ref this.percentComplete, value, "PercentComplete"))
                {
                    log.Info($"PercentComplete Changed: {value}");
                }
            }
        }
    }
}

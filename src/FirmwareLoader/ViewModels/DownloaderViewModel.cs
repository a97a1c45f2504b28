/*
 * Drives the firmware loader screen: it restores the last-used file, port, Bluetooth reset mode
 * and clock option from ISettings, keeps the serial port list current, and runs each command as a
 * background task. Every command goes through PerformTask, which refuses to start while another
 * task runs and turns any exception into an ERROR message. Inside each task a new
 * DownloaderService is created with this object as its IDownloadContext, so progress and messages
 * flow back into the inherited properties. Settings are written back only when a download is
 * started.
 */
namespace FirmwareLoader.ViewModels
{
    using Services;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using ObleMex.AsciiProtocolLite;
    using ObleMex.FirmwareLoader;
    using ObleMex.Rfid.Connection;

    internal class DownloaderViewModel : DownloadContextViewModel
    {
        private readonly ISettings settings;
        private readonly ITargetInformation targetInformation;
        private string fileName;
        private bool isBusy;
        private bool isLoggingEnabled;
        private string portName;
        private BluetoothResetMode bluetoothResetMode;
        private ICollection<string> portNames;
        private bool synchroniseClock;
        public DownloaderViewModel(ISettings settings,
                                   ITargetInformation targetInformation)
        {
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
            this.targetInformation = targetInformation ?? throw new ArgumentNullException(nameof(targetInformation));

            // Setting FileName first may post an invalid-file message, which the next line clears
            // again.
            this.FileName = this.settings.Filename;
            this.Message = string.Empty;
            // The port list is filled before the saved port is restored; an empty saved port
            // leaves PortName null.
            this.RefreshPortNames();

            if (!string.IsNullOrEmpty(this.settings.PortName))
            {
                this.PortName = this.settings.PortName;
            }

            if (string.IsNullOrEmpty(this.settings.BluetoothResetMode))
            {
                this.BluetoothResetMode = BluetoothResetMode.None;
            }
            else
            {
                // The stored text comes from ToString in DownloadFileCommand_Execute, so "Spp"
                // parses back to Spp. A name that is not a member makes Enum.Parse throw out of
                // the constructor, and a numeric text with no defined value is rejected by the
                // setter.
                this.BluetoothResetMode = (BluetoothResetMode)Enum.Parse(typeof(BluetoothResetMode), this.settings.BluetoothResetMode);
            }

            if (string.IsNullOrEmpty(this.settings.SynchroniseClock))
            {
                this.SynchroniseClock = false;
            }
            else
            {
                // Stored with bool.ToString, so the text is "True" or "False"; any other text
                // makes Convert.ToBoolean throw a FormatException.
                this.SynchroniseClock = Convert.ToBoolean(this.settings.SynchroniseClock);
            }
        }

        public string FileName
        {
            get
            {
                return this.fileName;
            }
            set
            {
                if (this.SetProperty(ref this.fileName, value, "FileName"))
                {
                    // The check runs only when the value changed and is non-empty, and it does not
                    // throw, so a bad file just posts a message; a later valid choice does not
                    // clear that message.
                    if (!string.IsNullOrEmpty(value) && !DownloadHelper.IsValidFileName(this.FileName, false))
                    {
                        this.Message = "File is not valid. Please select a valid file to download";
                    }
                }
            }
        }

        public string FileTitle
        {
            get { return Path.GetFileName(this.FileName); }
        }

        public bool IsBluetoothResetModeHid
        {
            get { return BluetoothResetMode.Hid.Equals(this.BluetoothResetMode); }
        }

        public bool IsBluetoothResetModeHii
        {
            get { return BluetoothResetMode.Hii.Equals(this.BluetoothResetMode); }
        }

        public bool IsBluetoothResetModeSpp
        {
            get { return BluetoothResetMode.Spp.Equals(this.BluetoothResetMode); }
        }

        public bool IsBluetoothResetEnabled
        {
            // No backing field: reads and writes go straight to the settings object, and the Save
            // call in DownloadFileCommand_Execute persists this value along with the others.
            get { return this.settings.IsBluetoothResetEnabled; }

            set
            {
                if (this.settings.IsBluetoothResetEnabled != value)
                {
                    this.settings.IsBluetoothResetEnabled = value;
                    this.OnPropertyChanged("IsBluetoothResetEnabled");
                }
            }
        }

        public bool IsBusy
        {
            get
            {
                return this.isBusy;
            }

            private set
            {
                // Set only by PerformTask: true on the calling thread when a task is queued, false
                // on the worker thread when the task ends.
                this.SetProperty(ref this.isBusy, value, "IsBusy");
            }
        }

        public bool IsLoggingEnabled
        {
            get
            {
                return this.isLoggingEnabled;
            }

            set
            {
                this.SetProperty(ref this.isLoggingEnabled, value, "IsLoggingEnabled");
            }
        }

        public string PortName
        {
            get
            {
                return this.portName;
            }
            set
            {
                this.SetProperty(ref this.portName, value, "PortName");
            }
        }

        public BluetoothResetMode BluetoothResetMode
        {
            get { return this.bluetoothResetMode; }
            private set
            {
                // Enum.Parse and casts can produce values outside the declared members, such as
                // (BluetoothResetMode)99, so this check rejects them before they reach the
                // settings or the service.
                if (!Enum.IsDefined(typeof(BluetoothResetMode), value))
                {
                    throw new ArgumentOutOfRangeException(nameof(value), "unknown Bluetooth mode");
                }
                this.SetProperty(ref this.bluetoothResetMode, value, "BluetoothResetMode");
            }
        }

        public ICollection<string> PortNames
        {
            get
            {
                return this.portNames;
            }

            private set
            {
                // Compared by reference, and RefreshPortNames always builds a new list, so each
                // refresh raises PortNames even when the ports are the same.
                if (!ReferenceEquals(this.portNames, value))
                {
                    this.portNames = value;
                    this.OnPropertyChanged("PortNames");
                }
            }
        }

        public bool SynchroniseClock
        {
            get
            {
                return this.synchroniseClock;
            }
            set
            {
                this.SetProperty(ref this.synchroniseClock, value, "SynchroniseClock");
            }
        }
        public void RefreshPortNames()
        {
            this.PortNames = new DesktopPortEnumerator().Select(x => x.DeviceName).ToList();
        }

        public void PortChanged(string portName, bool arrived)
        {
            this.Message = "Port " + portName + " " + (arrived ? "arrived" : "removed");
            this.RefreshPortNames();
            // On removal PortName is left as it was, even if it named the removed port; on arrival
            // the new port becomes the selection.
            if (arrived)
            {
                this.PortName = portName;
            }
        }

        public void CancelCommand_Execute()
        {
            // Does not go through PerformTask, so it works while IsBusy is true; the flag is
            // cleared again when the next task starts.
            this.IsCancelled = true;
        }

        public void ResetBluetoothToHidCommand_Execute()
        {
            this.PerformTask(delegate
            {
                // Each command builds its own service and disposes of it when done; PortName is
                // read on the worker thread at the moment the task runs.
                using (DownloaderService service = new DownloaderService(this, this.targetInformation))
                {
                    service.BluetoothReset(this.PortName, BluetoothResetMode.Hid);
                }
            });
        }

        public void ResetBluetoothToHiiCommand_Execute()
        {
            this.PerformTask(delegate
            {
                using (DownloaderService service = new DownloaderService(this, this.targetInformation))
                {
                    service.BluetoothReset(this.PortName, BluetoothResetMode.Hii);
                }
            });
        }

        public void ResetBluetoothToSppCommand_Execute()
        {
            this.PerformTask(delegate
            {
                using (DownloaderService service = new DownloaderService(this, this.targetInformation))
                {
                    service.BluetoothReset(this.PortName, BluetoothResetMode.Spp);
                }
            });
        }

        public void SynchroniseClockCommand_Execute()
        {
            this.PerformTask(delegate
            {
                using (DownloaderService service = new DownloaderService(this, this.targetInformation))
                {
                    service.SynchroniseClock(this.PortName);
                }
            });
        }

        public void DownloadFileCommand_Execute()
        {
            this.PerformTask(delegate
            {
                // Throws on a bad file; PerformTask catches the exception and shows it as an ERROR
                // message, and nothing is saved.
                DownloadHelper.IsValidFileName(this.FileName, throwOnError: true);

                this.Message = "Downloading " + this.FileTitle;

                // Settings are saved before the download begins, so they persist even if the
                // download then fails.
                this.settings.BluetoothResetMode = this.BluetoothResetMode.ToString();
                this.settings.Filename = this.FileName;
                this.settings.PortName = this.PortName;
                this.settings.SynchroniseClock = this.SynchroniseClock.ToString();
                this.settings.Save();

                using (var service = new DownloaderService(this, this.targetInformation))
                {
                    service.DownloadFile(this.FileName, this.PortName, this.BluetoothResetMode, this.SynchroniseClock, this.IsBluetoothResetEnabled);
                }
            });
        }

        public void ToggleBluetoothHidModeCommand_Execute()
        {
            this.ToggleBluetoothMode(BluetoothResetMode.Hid);
        }

        public void ToggleBluetoothHiiModeCommand_Execute()
        {
            this.ToggleBluetoothMode(BluetoothResetMode.Hii);
        }

        public void ToggleBluetoothResetEnabledCommand_Execute()
        {
            this.IsBluetoothResetEnabled = !this.IsBluetoothResetEnabled;
        }

        public void ToggleBluetoothSppModeCommand_Execute()
        {
            this.ToggleBluetoothMode(BluetoothResetMode.Spp);
        }

        private void ToggleBluetoothMode(BluetoothResetMode mode)
        {
            // Choosing the active mode again turns it off: with Hid selected, toggling Hid gives
            // None, while toggling Spp switches to Spp.
            this.BluetoothResetMode = this.BluetoothResetMode == mode ? BluetoothResetMode.None : mode;
        }

        /// <summary>
        /// Runs the task on a thread-pool thread, so the task's property changes come from that thread.
        /// </summary>
        private void PerformTask(Action task)
        {
            // The busy check and set run at queue time, on the caller's thread, so a command given
            // while another is queued or running is refused instead of running beside it.
            if (this.IsBusy)
            {
                return;
            }

            this.IsBusy = true;
            // The task is passed as the work item's state and cast back to Action on the worker
            // thread.
            ThreadPool.QueueUserWorkItem(delegate (object state)
            {
                try
                {
                    // Reset for each task, so a cancel request or progress value left from the
                    // last run does not carry into this one.
                    this.IsCancelled = false;
                    this.PercentComplete = 0;
                    ((Action)state)();
                }
                catch (Exception exception)
                {
                    // Every exception is caught here, so none escapes the thread-pool thread; the
                    // bar jumps to 100 and the message carries the exception text, for example
                    // "ERROR: File not found".
                    this.PercentComplete = 100;
                    this.Message = "ERROR: " + exception.Message;
                }
                finally
                {
                    // This runs in finally, so the busy flag drops after success and failure alike
                    // and the next command can start.
                    this.IsBusy = false;
                }
            }, task);
        }
    }
}

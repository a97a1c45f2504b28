/*
 * Drives a serial-connected reader through firmware download, Bluetooth reset and clock
 * synchronisation, reporting progress and prompts through an IDownloadContext. Every public
 * operation opens a Downloader on the named port and calls EnsureTargetAwake, which probes the
 * device and fills the shared ITargetInformation; the operation then branches on the serial-number
 * prefix that probe recorded. DownloadFile takes the longest path: it asks the running firmware to
 * enter the bootloader, reconnects to erase and write the image, waits for a reboot on some device
 * families, and reconnects once more to run family-specific completion steps. Cancellation and
 * disposal are checked at fixed points through CheckCancelled, which throws to abort the
 * operation.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using FirmwareLoader.Properties;
using ObleMex.AsciiProtocolLite;
using ObleMex.FirmwareLoader;

namespace FirmwareLoader.Services
{
    /// <summary>
    /// Encapsulates the functionality required to communicate with a data collection device.
    /// </summary>
    public class DownloaderService : IDisposable
    {
        #region Fields
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(DownloaderService)); 
        /// <summary>
        /// Set only by Dispose. CheckCancelled turns it into an ObjectDisposedException at the next
        /// checkpoint, so work already in progress is not stopped at once.
        /// </summary>
        private bool disposed;
        private readonly IDownloadContext context;

        /// <summary>
        /// Shared, mutable description of the connected device. EnsureTargetAwake writes it and
        /// every serial-prefix branch in this class reads it, so its contents after one call carry
        /// into the next.
        /// </summary>
        private readonly ITargetInformation targetInformation;
        #endregion

        /// <summary>
        /// Initialises a new instance of the <see cref="DownloaderService" /> class.
        /// </summary>
        /// <param name="targetInformation">The target information to control the connection to the data collection device.</param>
        /// <param name="context">The download context to be used to update the progress of the download operation.</param>
        public DownloaderService(IDownloadContext context, ITargetInformation targetInformation)
        {
            // Both dependencies are required; a null for either throws ArgumentNullException
            // before anything is written to the context.
            this.context = context ?? throw new ArgumentNullException(nameof(context));
            this.targetInformation = targetInformation ?? throw new ArgumentNullException(nameof(targetInformation));
            // The first message the context receives is the full assembly name, including its
            // version.
            this.context.Message = Assembly.GetExecutingAssembly().GetName().ToString();
        }

        /// <summary>
        /// Process to reset the Bluetooth modules
        /// </summary>
        public void BluetoothReset(string portName, BluetoothResetMode bluetoothMode)
        {
            log.InfoFormat("BluetoothReset+ {0} {1}", portName, bluetoothMode);

            // The using block releases the port even when the reset throws a DownloaderException,
            // which then propagates to the caller.
            using (Downloader target = new Downloader(portName))
            {
                context.Message = Resources.ConnectToReader;
                Thread.Sleep(500);

                // forceStale is true, so any previously recorded serial is ignored and the device
                // is probed again. A false result skips the reset: either no serial arrived within
                // 120 seconds, or the device answered only as a bootloader.
                if (EnsureTargetAwake(target, Resources.PressTriggerOnceToWakeReader, true))
                {
                    // Serial and versions are reported only if the probe refreshed them.
                    MessageInformationToContextIfNotStale();
                    AsciiTwoBluetoothReset(target, bluetoothMode);
                    context.Message = Resources.OperationCompleted;
                }
                else
                {
                    context.Message = Resources.ReaderNotResponding;
                }
            }

            log.Info("BluetoothReset-");
        }

        /// <summary>
        /// Process to synchronise the target device real time clock.
        /// </summary>
        public void SynchroniseClock(string portName)
        {
            log.Info("SynchroniseClock+");

            using (Downloader target = new Downloader(portName))
            {
                context.Message = Resources.ConnectToReader;
                Thread.Sleep(500);

                // As in BluetoothReset, a forced probe must yield a serial number before the clock
                // is read and set.
                if (EnsureTargetAwake(target, Resources.PressTriggerOnceToWakeReader, true))
                {
                    MessageInformationToContextIfNotStale();
                    AsciiTwoSynchroniseClock(target);
                    context.Message = Resources.OperationCompleted;
                }
                else
                {
                    context.Message = Resources.ReaderNotResponding;
                }
            }

            log.Info("SynchroniseClock-");
        }

        /// <summary>
        /// Process to download an image of firmware.
        /// </summary>
        /// <param name="fileName">The file name containing the firmware image.</param>
        /// <param name="portName">Name of the port.</param>
        /// <param name="bluetoothMode">The Bluetooth mode to use for the Bluetooth reset sequence.</param>
        /// <param name="synchroniseClock">if set to <c>true</c> the reader clock is synchronised after the download.</param>
        /// <param name="bluetoothReset">if set to <c>true</c> the Bluetooth module is reset after the download.</param>
        /// <exception cref="DownloaderException"></exception>
        /// <exception cref="System.ObjectDisposedException"></exception>
        public void DownloadFile(string fileName, string portName, BluetoothResetMode bluetoothMode, bool synchroniseClock, bool bluetoothReset)
        {
            log.Info("DownloadFile+");

            //
            // Reset the percent complete
            //
            context.PercentComplete = 0;
            log.InfoFormat("Downloader {0}", ObleMex.ApplicationInformation.Create().NameWithVersion);

            //
            // Connect to the target device.
            //
            using (Downloader target = new Downloader(portName))
            {
                context.Message = Resources.ConnectToReader;
                Thread.Sleep(500);

                // Here the probe result only decides whether device information is shown. The
                // download continues either way, and a device that answers only as a bootloader is
                // handled by the fallback below.
                if (EnsureTargetAwake(target, Resources.PressTriggerOnceToWakeReader, true))
                {
                    MessageInformationToContextIfNotStale();
                }

                //
                // For IT46, attempt to enable low power operation
                //
                if (!targetInformation.IsStale && targetInformation.SerialNumber.Is1128())
                {
                    // Low-power setup runs only when the probe just produced current information
                    // and the serial starts with 1128. Whatever UpdateForLowPower writes into
                    // unitInformation is logged in the finally block, even when the call fails.
                    StringWriter unitInformation = new StringWriter();
                    try
                    {
                        context.Message = Resources.LowPowerAssessment;
                        context.Message = string.Format(CultureInfo.CurrentCulture, Resources.LowePowerOperationParam0, target.UpdateForLowPower(unitInformation));
                    }
                    catch (Exception ex)
                    {
                        // Any failure here aborts the whole download before the bootloader is
                        // requested, rethrown as a DownloaderException that wraps the original.
                        throw new DownloaderException("Failed to enable low power operation: " + ex.Message, ex);
                    }
                    finally
                    {
                        log.Info(unitInformation.ToString());
                    }
                }

                //
                // Instruct the target to enter the boot-loader
                //
                try
                {
                    // Cancellation is checked before the bootloader request. The request command
                    // then depends on the serial prefix; if the forced probe above found no
                    // serial, that prefix is whatever an earlier probe left in the target
                    // information.
                    CheckCancelled();
                    //
                    // For IT57, ASCII requires magic ESC characters to signal the bootloader
                    // For DC5X, CS5X, IH21, ASCII 2 requests the bootloader
                    //
                    if (targetInformation.SerialNumber.Is1153()
                        || targetInformation.SerialNumber.Is1166()
                        || targetInformation.SerialNumber.Is1173Or2173()
                        || targetInformation.SerialNumber.Is1191Or2128OrIh21()
                        || targetInformation.SerialNumber.Is2102()
                        || targetInformation.SerialNumber.Is2166())
                    {
                        target.EnterBootloaderAsciiTwo();
                    }
                    else
                    {
                        target.EnterBootloader();
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from this block is logged and the download carries on,
                    // assuming the device is already in its bootloader. The ConfirmInBootloader on
                    // the next connection is what actually checks that.
                    log.Error("Failed to identify reader", ex);
                    context.Message = Resources.NoResponseAssumingBootloader;
                }
            }

            //
            // Connect to the target in in bootloader mode
            //
            using (Downloader target = new Downloader(portName))
            {
                // The first connection has been disposed by now, so the port is opened afresh and
                // given half a second before ConfirmInBootloader. Unlike the probes, a failure
                // here is not caught and ends DownloadFile.
                Thread.Sleep(500);
                target.ConfirmInBootloader();

                //
                // Erase the flash memory
                //
                context.Message = Resources.EraseDevice;
                // Cancellation is checked once before the erase and then before every block
                // written.
                CheckCancelled();

                target.EraseFirmware();

                //
                // Download the firmware image, one S-Record at a time.
                //
                context.Message = Resources.Downloading;

                // Blocks are written in the order the reader enumerates them. Progress comes from
                // how much of the file the reader reports as read, not from a count of blocks.
                using (FirmwareReader reader = new FirmwareReader(fileName, 216))
                {
                    foreach (var block in reader)
                    {
                        CheckCancelled();
                        target.WriteFirmwareBlock(block);
                        context.PercentComplete = reader.PercentRead;
                    }

                    // Progress is forced to 100 after the last block, whatever PercentRead last
                    // reported.
                    context.PercentComplete = 100;
                }
            }

            //
            // Wait for reader to reboot
            //
            if (targetInformation.SerialNumber.Is1166() || targetInformation.SerialNumber.Is2166())
            {
                // For serial prefixes 1166 and 2166 the service polls with a plain version
                // command. Each attempt opens a new Downloader, any answer that does not throw
                // counts as rebooted, and a failure waits one second before retrying.
                string alertMessage = Resources.WaitingForTheReaderToReboot;
                Thread.Sleep(1000);
                try
                {
                    DateTime start = DateTime.Now;
                    // The wait is bounded at 120 seconds. If it expires, the method carries on to
                    // the final connection without reporting a timeout.
                    while (DateTime.Now.Subtract(start).TotalSeconds < 120)
                    {
                        // The alert is raised only when the current message differs, so later
                        // passes do not resend the same text.
                        if (context.Message != alertMessage)
                        {
                            context.Message = alertMessage;
                            context.IsAlert = true;
                        }

                        try
                        {
                            using (Downloader target = new Downloader(portName))
                            {
                                target.ExecuteVersion();
                                break;
                            }
                        }
                        catch (Exception)
                        {
                            Thread.Sleep(1000);
                        }
                    }
                }
                finally
                {
                    // The alert is cleared whether the loop ended by success, timeout or
                    // exception.
                    context.IsAlert = false;
                }
            }
            else if (targetInformation.SerialNumber.Is1191Or2128OrIh21())
            {
                // For the 1191, 2128 and IH21 prefixes the user is prompted to press the trigger.
                // Each attempt runs a forced EnsureTargetAwake, which has its own 120-second loop
                // inside this outer 120-second limit, and only a probe that returns a serial ends
                // the wait.
                string alertMessage = Resources.PressTriggerOnceToWakeReader;
                Thread.Sleep(1000);
                try
                {
                    DateTime start = DateTime.Now;
                    while (DateTime.Now.Subtract(start).TotalSeconds < 120)
                    {
                        if (context.Message != alertMessage)
                        {
                            context.Message = alertMessage;
                            context.IsAlert = true;
                        }

                        try
                        {
                            using (Downloader target = new Downloader(portName))
                            {
                                if (EnsureTargetAwake(target, Resources.PressTriggerOnceToWakeReader, true))
                                {
                                    break;
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // An exception from opening the port or from probing costs one second
                            // before the next attempt.
                            Thread.Sleep(1000);
                        }
                    }
                }
                finally
                {
                    context.IsAlert = false;
                }

            }

            //
            // Check that the bootloader has finished loading the radio firmware image and handle (operation specific) for CS43, CS45, DC5X
            //
            using (Downloader target = new Downloader(portName))
            {
                // forceStale is true only for the 1128, 1153, 1173 and 2173 prefixes. For the
                // others, a serial already in the target information makes EnsureTargetAwake
                // return true at once without sending anything.
                bool forceStale = false;

                if (targetInformation.SerialNumber.Is1128() || targetInformation.SerialNumber.Is1153() || targetInformation.SerialNumber.Is1173Or2173())
                {
                    forceStale = true;
                }

                // If this final probe fails, DownloadFile returns with neither a completion
                // message nor an exception.
                if (EnsureTargetAwake(target, Resources.PressTriggerOnceToWakeReader, forceStale))
                {
                    // FirmwareVersion holds whatever the most recent successful probe stored. For
                    // prefixes not forced above, that can be a reading taken before the download.
                    context.Message = string.Format(CultureInfo.CurrentCulture, Resources.FirmwareParam0, targetInformation.FirmwareVersion);

                    //
                    // CS40 and DC40
                    //
                    if (targetInformation.SerialNumber.Is1097())
                    {
                        // The 1097 prefix takes the pre-ASCII completion path and returns,
                        // skipping the generic completion message.
                        CompleteDownload1097(target);
                        return;
                    }

                    //
                    // CS43, CS45, DC45, DC55, IT56, IT57, CS51, CS52, CS63, CS65, IH20, IH21, CS53, CS57, CS58
                    //
                    if (   targetInformation.SerialNumber.Is1128()
                        || targetInformation.SerialNumber.Is1153()
                        || targetInformation.SerialNumber.Is1166()
                        || targetInformation.SerialNumber.Is1173Or2173()
                        || targetInformation.SerialNumber.Is1191Or2128OrIh21()
                        || targetInformation.SerialNumber.Is2102()
                        || targetInformation.SerialNumber.Is2166())
                    {

                        // These prefixes finish with the optional Bluetooth reset and clock
                        // synchronisation. Because of the two returns, OperationCompleted is
                        // reported only for prefixes matched by neither branch.
                        CompleteDownloadBluetoothAsciiTwo(target, bluetoothMode, synchroniseClock, bluetoothReset);
                        return;

                    }

                    context.Message = Resources.OperationCompleted;
                }
            }
        }

        #region IDisposable 

        /// <summary>
        /// Cleanup the resources if required.
        /// </summary>
        public void Dispose()
        {
            // Dispose releases nothing itself; it only marks the service so that the next
            // CheckCancelled throws ObjectDisposedException.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Cleanup the resources if required.
        /// </summary>
        /// <param name="disposing">Dispose state</param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls change nothing further, because the flag is only ever set.
            if (!disposed)
            {
                disposed = true;
            }
        }
        #endregion

        /// <summary>
        /// If the operation has been cancelled, thrown and exception
        /// </summary>
        private void CheckCancelled()
        {
            // Cancellation is tested before disposal, so a service that is both cancelled and
            // disposed reports "User cancelled". Callers see either exception only at the points
            // where this method is called.
            if (context.IsCancelled)
            {
                throw new DownloaderException("User cancelled");
            }

            if (disposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
        }

        /// <summary>
        /// Complete the download for a 1097 (CS40 and DC40)
        /// </summary>
        private void CompleteDownload1097(Downloader target)
        {
            string serial;

            //
            // CS40 and DC40 target - use the pre-ASCII One commands
            //
            string targetSerial = targetInformation.SerialNumber;
            // The device's serial is always read, but it is compared and rewritten only when the
            // target information holds a non-empty serial.
            serial = target.GetCyneniaSerialNumber();

            if (!string.IsNullOrEmpty(targetSerial))
            {
                //
                // Check that the serial number has been correctly set
                //
                if (!targetSerial.Equals(serial))
                {
                    // A mismatch is corrected by writing the recorded serial to the device. The
                    // bootloader and firmware versions are then read only to be logged.
                    target.SetCyneniaSerialNumber(targetSerial);
                }

                Version cyneniaVersion = target.GetCyneniaBootloaderVersion();
                log.InfoFormat("Bootloader Version: {0}", cyneniaVersion);
                cyneniaVersion = target.GetCyneniaFirmwareVersion();
                log.InfoFormat("Firmware Version: {0}", cyneniaVersion);
                log.InfoFormat("CYNENIA Serial Number: {0}", targetSerial);
            }
        }

        /// <summary>
        /// Complete the download for an ASCII 2 device.
        /// </summary>
        private void CompleteDownloadBluetoothAsciiTwo(Downloader target, BluetoothResetMode bluetoothMode, bool synchroniseClock, bool bluetoothReset)
        {
            // The reset runs before the clock synchronisation. A failed reset throws, so it also
            // prevents the clock step and the success message.
            if (bluetoothReset)
            {
                AsciiTwoBluetoothReset(target, bluetoothMode);
            }

            if (synchroniseClock)
            {
                AsciiTwoSynchroniseClock(target);
            }

            // The timestamp uses the host's local clock: abbreviated day name, two-digit day,
            // abbreviated month, four-digit year, then 24-hour time with seconds.
            context.Message = Resources.DownloadSuccessful + ": " + DateTime.Now.ToString("ddd dd MMM yyyy, HH':'mm':'ss");

            //
            // Bluetooth repair requires power cycling from the host side so prompt the user, but acknowledge that not all host types can do that.
            //
            if (bluetoothReset)
            {
                // After a reset, the alert and warning stay up for about five seconds (five
                // one-second sleeps). Cancellation only shortens this wait; it does not throw.
                context.IsAlert = true;
                context.Message = Resources.WarnAppleRepair;

                for (int i = 0; i < 5; ++i)
                {
                    Thread.Sleep(1000);
                    if (context.IsCancelled)
                    {
                        break;
                    }
                }

                context.IsAlert = false;
            }
        }

        /// <summary>
        /// Issues an ASCII 2 Bluetooth reset in the specified mode.
        /// </summary>
        private void AsciiTwoBluetoothReset(Downloader target, BluetoothResetMode bluetoothMode)
        {
            log.Info("AsciiTwoBluetoothReset+");

            // Only the message differs by mode, and any value other than Hid, Hii or Spp gets the
            // generic text. The mode itself is passed unchanged to ExecuteBluetoothReset.
            switch (bluetoothMode)
            {
                case BluetoothResetMode.Hid:
                    context.Message = Resources.IssuingBluetoothResetHid;
                    break;
                case BluetoothResetMode.Hii:
                    context.Message = Resources.IssuingBluetoothResetHii;
                    break;
                case BluetoothResetMode.Spp:
                    context.Message = Resources.IssuingBluetoothResetSpp;
                    break;
                default:
                    context.Message = Resources.IssuingBluetoothReset;
                    break;
            }

            AsciiResponse response = target.ExecuteBluetoothReset(bluetoothMode);

            log.Info("-- Bluetooth Reset --");
            // Every response line is logged before the status is examined, so the device's reply
            // is recorded even when the reset fails.
            foreach (IAsciiLine line in response)
            {
                log.Info(line);
            }
            log.Info("-- End Bluetooth Reset --");

            if (response.IsOk)
            {
                // On success, the values of the lines keyed "BA" and "FN" are reported as the
                // Bluetooth address and friendly name.
                context.Message = string.Format(CultureInfo.CurrentCulture, Resources.BluetoothAddressParam0, response.LineValue("BA"));
                context.Message = string.Format(CultureInfo.CurrentCulture, Resources.BluetoothFriendlyNameParam0, response.LineValue("FN"));
            }
            else
            {
                // The two extra messages are given for Hid and Hii failures only. Every failed
                // reset then throws, so the closing log entry is written only on success.
                if (bluetoothMode == BluetoothResetMode.Hid || bluetoothMode == BluetoothResetMode.Hii)
                {
                    context.Message = "Failed to set Bluetooth to HID mode";
                    context.Message = "*** Loading the latest Bluetooth firmware using the Bluetooth firmware loader may resolve this issue ***";
                }

                throw new DownloaderException("failed to reset bluetooth");
            }

            log.Info("AsciiTwoBluetoothReset-");
        }

        /// <summary>
        /// Process to synchronise the target device real time clock.
        /// </summary>
        private void AsciiTwoSynchroniseClock(Downloader target)
        {
            log.Info("AsciiTwoSynchroniseClock+");

            context.Message = Resources.SynchroniseClock;
            // The device clock is read first so its old value can be reported, then set to the
            // host's local time. The message shows the time the set call returns, not the host
            // value that was sent.
            DateTime timeBefore = target.GetDateAndTime();
            context.Message = string.Format(CultureInfo.CurrentCulture, "Reader current time {0}", timeBefore);
            DateTime timeAfter = target.SetDateAndTime(DateTime.Now);
            context.Message = string.Format(CultureInfo.CurrentCulture, "Reader time set to {0}", timeAfter);

            log.Info("AsciiTwoSynchroniseClock-");
        }

        /// <summary>
        /// Loops the internal call of this instance to issue a version command etc to determine which state the target is in.
        /// This allows the reader to be brought out of a sleep state, and ascertain if the reader is in the firmware or bootloader
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="message">The message.</param>
        /// <param name="forceStale">if set to <c>true</c> [force stale].</param>
        /// <returns>
        /// true if a response has been received and the target is awake, otherwise false
        /// </returns>
        private bool EnsureTargetAwake(Downloader target, string message, bool forceStale)
        {
            log.Debug("EnsureTargetAwake+");

            string serial;
            DateTime start = DateTime.Now;

            // Forcing staleness empties the local serial so that the probes run, and clears
            // IsInBootloader. The stored SerialNumber is left as it is until a probe replaces it.
            if (forceStale)
            {
                serial = string.Empty;
                targetInformation.IsStale = true;
                targetInformation.IsInBootloader = false;
            }
            else
            {
                // Without forcing, a recorded serial means none of the probes below run; the loop
                // exits on its first pass and the method returns true.
                serial = targetInformation.SerialNumber;
            }

            try
            {
                // Each pass tries up to three probes in order, each only while no serial is known:
                // an ASCII version command, the module serial queries, then a bootloader check. A
                // TimeoutException or DownloaderException from a probe is logged and the next
                // probe is tried; any other exception leaves the method.
                while (DateTime.Now.Subtract(start).TotalSeconds < 120)
                {
                    if (string.IsNullOrEmpty(serial))
                    {
                        CheckCancelled();

                        //
                        // ASCII "VE"
                        //
                        try
                        {
                            log.Debug("AsciiVersion");
                            VersionResponse ver = target.ExecuteVersion();
                            // Only a response reporting OK updates the target information. A
                            // non-OK reply leaves the serial empty and falls through to the next
                            // probe.
                            if (ver.IsOk)
                            {
                                targetInformation.BootloaderVersion = ver.UnitBootloader;
                                targetInformation.FirmwareVersion = ver.UnitFirmware;
                                targetInformation.RadioSerialNumber = ver.RadioSerialNumber;
                                // The stored and local serial are assigned together. If the device
                                // reports an empty serial, the next probe still runs.
                                targetInformation.SerialNumber = serial = ver.UnitSerialNumber;
                                targetInformation.IsInBootloader = false;
                                targetInformation.IsStale = false;
                                log.Debug("-- ASCII Version --");
                                foreach (var line in ver)
                                {
                                    log.Debug(line);
                                }
                                log.Debug("-- End ASCII Version --");
                            }
                        }
                        catch (TimeoutException ex)
                        {
                            log.Debug("No response to AsciiVersion", ex);
                        }
                        catch (DownloaderException ex)
                        {
                            log.Debug("No response to AsciiVersion", ex);
                        }
                    }

                    if (string.IsNullOrEmpty(serial))
                    {
                        CheckCancelled();

                        //
                        // CYNENIA "Cs"
                        //
                        try
                        {
                            log.Debug("GetModuleSerialNumber");
                            serial = target.GetModuleSerialNumber();

                            // The module serial becomes both the local serial and the radio
                            // serial, while the unit serial is read separately at the end. A
                            // failure partway through leaves the fields set before it already
                            // updated.
                            targetInformation.RadioSerialNumber = serial;

                            Version cyneniaVersion = target.GetCyneniaBootloaderVersion();
                            targetInformation.BootloaderVersion = string.Format(CultureInfo.CurrentCulture, Resources.VParam0, cyneniaVersion);
                            cyneniaVersion = target.GetCyneniaFirmwareVersion();
                            targetInformation.FirmwareVersion = string.Format(CultureInfo.CurrentCulture, Resources.VParam0, cyneniaVersion);
                            targetInformation.SerialNumber = target.GetCyneniaSerialNumber();
                            targetInformation.IsInBootloader = false;
                            targetInformation.IsStale = false;
                        }
                        catch (TimeoutException ex)
                        {
                            log.Debug("No response to GetModuleSerialNumber", ex);
                        }
                        catch (DownloaderException ex)
                        {
                            log.Debug("No response to GetModuleSerialNumber", ex);
                        }
                    }

                    if (string.IsNullOrEmpty(serial))
                    {
                        CheckCancelled();

                        //
                        // CYNENIA bootloader
                        //
                        try
                        {
                            log.Debug("ConfirmInBootloader");
                            // A confirmed bootloader ends the loop with no serial, so the method
                            // returns false even though IsInBootloader is now true.
                            target.ConfirmInBootloader();
                            targetInformation.IsInBootloader = true;
                            break;
                        }
                        catch (TimeoutException ex)
                        {
                            log.Debug("No response to ConfirmInBootloader", ex);
                        }
                        catch (DownloaderException ex)
                        {
                            log.Debug("Error response to ConfirmInBootloader", ex);
                        }
                    }

                    if (!string.IsNullOrEmpty(serial))
                    {
                        break;
                    }

                    //
                    // 2 - Indicate to the operator that they should press the trigger, and the device should wake up
                    //
                    context.IsAlert = true;
                    // Reaching here means every probe failed in this pass. The operator prompt is
                    // raised, and the next pass starts immediately with no delay of its own.
                    context.Message = message;
                }
            }
            finally
            {
                // The alert is cleared on every exit, including a cancellation thrown by
                // CheckCancelled.
                context.IsAlert = false;
            }

            log.DebugFormat("EnsureTargetAwake-, {0}", serial);
            // Returns true only when a serial was obtained or was already recorded.
            return !string.IsNullOrEmpty(serial);
        }

        /// <summary>
        /// Reports the serial number, bootloader and firmware versions to the context when the target information is current.
        /// </summary>
        private void MessageInformationToContextIfNotStale()
        {
            // Nothing is reported while the information is marked stale. Otherwise the serial and
            // the two versions are assigned one after another, so the context sees three separate
            // messages.
            if (!targetInformation.IsStale)
            {
                context.Message = string.Format(CultureInfo.CurrentCulture, Resources.SerialParam0, targetInformation.SerialNumber);
                context.Message = string.Format(CultureInfo.CurrentCulture, Resources.BootloaderParam0, targetInformation.BootloaderVersion);
                context.Message = string.Format(CultureInfo.CurrentCulture, Resources.FirmwareParam0, targetInformation.FirmwareVersion);
            }
        }
    }
}

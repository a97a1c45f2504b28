/*
 * Drives a device over one serial port while firmware is loaded: it enters and confirms the
 * bootloader, erases memory, writes blocks, and reads or writes serial numbers, versions, date and
 * time. A single SerialStream carries the ASCII commands, and a RadioContextAdapter wraps the same
 * stream for MAC and OEM register work. Because both kinds of traffic share one port, some methods
 * drain pending input before calls and after failures, so stale bytes do not end up in the next
 * reply. Dispose closes the port.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Threading;
using ObleMex.AsciiProtocolLite;
using ObleMex.IO;
using ObleMex.Rfid.RatelRadio;
using ObleMex.ZebraLowPower;

namespace ObleMex.FirmwareLoader
{
    public class Downloader : IAsciiExecute, IDisposable
    {
        private bool disposed;
        /// <summary>
        /// This instance owns the stream and Dispose closes it; every call below reaches the device
        /// through it.
        /// </summary>
        private readonly IStream2 targetDevice;
        private readonly IRadioContext ratelRadio;

        public Downloader(string portName)
        {
            this.targetDevice = new SerialStream(portName);
            // The adapter needs the same stream as an IRadioTransport; if the cast yields null,
            // the adapter's constructor throws ArgumentNullException.
            this.ratelRadio = new RadioContextAdapter(
                this.targetDevice as IRadioTransport);
        }

        public void ConfirmInBootloader()
        {
            try
            {
                // Leftover bytes are discarded first so that the confirmation reads only the
                // device's answer.
                this.ReadAvailable();
                this.targetDevice.ConfirmInBootloader();
            }
            catch (DownloaderException)
            {
                // On failure the port is drained, given one second for late bytes, and drained
                // again before the exception is rethrown unchanged.
                this.ReadAvailable();
                Thread.Sleep(1000);
                this.ReadAvailable();

                throw;
            }
        }

        public void EnterBootloader()
        {
            RatelCommand.EnterBootloader(this.ratelRadio.MacAndOem);
        }

        public void EnterBootloaderAsciiTwo()
        {
            // Any reply that is not OK is turned into a DownloaderException.
            if (!this.Execute(".en -gb yes").IsOk)
            {
                throw new DownloaderException("failed enter bootloader");
            }
        }

        public void EraseFirmware()
        {
            this.targetDevice.EraseMemory();
        }

        public string GetModuleSerialNumber()
        {
            try
            {
                this.ReadAvailable();
                return (RatelCommand.GetModuleSerialNumber(this.ratelRadio));
            }
            catch (Exception)
            {
                // Unlike ConfirmInBootloader, this path runs the same drain, wait and drain for
                // every exception type before rethrowing.
                this.ReadAvailable();
                Thread.Sleep(1000);
                this.ReadAvailable();

                throw;
            }
        }

        public Version GetCyneniaBootloaderVersion()
        {
            return RatelCommand.GetCyneniaBootloaderVersion(this.ratelRadio.MacAndOem);
        }

        public Version GetCyneniaFirmwareVersion()
        {
            return RatelCommand.GetCyneniaFirmwareVersion(this.ratelRadio.MacAndOem);
        }

        public string GetCyneniaSerialNumber()
        {
            return RatelCommand.ReadCyneniaSerialNumber(this.ratelRadio.MacAndOem);
        }

        public void SetCyneniaSerialNumber(string value)
        {
            RatelCommand.WriteCyneniaSerialNumber(
                this.ratelRadio.MacAndOem, value);
        }

        public string UpdateForLowPower(TextWriter log)
        {
            return DarterConfiguration.UpdateForLowPower(
                log,
                this.ratelRadio).ToString();
        }

        public void WriteFirmwareBlock(byte[] block)
        {
            this.targetDevice.WriteBlock(block);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public AsciiResponse Execute(string command)
        {
            return this.targetDevice.Execute(command);
        }

        public AsciiResponse Execute(string command, int timeoutMilliseconds)
        {
            return this.targetDevice.Execute(command, timeoutMilliseconds);
        }

        /// <summary>
        /// Builds the result from the date reply with the time-of-day reply added. Any exception
        /// from either step, format errors included, is wrapped in a DownloaderException whose
        /// message names the step that failed.
        /// </summary>
        public DateTime GetDateAndTime()
        {
            DateTime result;
            try
            {
                result = this.ExecuteGetDate();
            }
            catch (FormatException e)
            {
                throw new DownloaderException("failed to get date", e);
            }
            catch (Exception e)
            {
                throw new DownloaderException("failed to get date", e);
            }

            try
            {
                result = result.Add(this.ExecuteGetTime());
            }
            catch (FormatException e)
            {
                throw new DownloaderException("failed to get time", e);
            }
            catch (Exception e)
            {
                throw new DownloaderException("failed to get time", e);
            }

            return result;
        }

        /// <summary>
        /// Sends the date, then value.TimeOfDay, and returns the date result with the time result
        /// added. Failures are wrapped per step as in GetDateAndTime, so a time failure is reported
        /// after the date step has already completed.
        /// </summary>
        public DateTime SetDateAndTime(DateTime value)
        {
            DateTime result;
            try
            {
                result = this.ExecuteSetDate(value);
            }
            catch (FormatException e)
            {
                throw new DownloaderException("failed to set date", e);
            }
            catch (Exception e)
            {
                throw new DownloaderException("failed to set date", e);
            }

            try
            {
                result = result.Add(this.ExecuteSetTime(value.TimeOfDay));
            }
            catch (FormatException e)
            {
                throw new DownloaderException("failed to set time", e);
            }
            catch (Exception e)
            {
                throw new DownloaderException("failed to set time", e);
            }

            return result;
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls harmless, and the port is closed only on the
            // explicit disposing path.
            if (this.disposed == false)
            {
                if (disposing)
                {
                    this.targetDevice.Dispose();
                }
                
                this.disposed = true;
            }
        }

        /// <summary>
        /// Returns whatever is waiting in the receive buffer, or an empty array when nothing is
        /// pending; the callers here use it only to discard input.
        /// </summary>
        private byte[] ReadAvailable()
        {
            if (this.targetDevice.BytesToRead > 0)
            {
                byte[] result =
                    new byte[this.targetDevice.BytesToRead];
                this.targetDevice.ReadOrFail(result, 0, result.Length);

                return result;
            }
            else
            {
                return Array.Empty<byte>();
            }
        }
    }
}

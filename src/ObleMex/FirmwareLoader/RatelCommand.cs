using System.IO;
using ObleMex.Rfid.RatelRadio;

namespace ObleMex.FirmwareLoader
{
    /// <summary>
    /// Thin wrappers over radio commands. IOException from a transport is wrapped as
    /// DownloaderException only where it is caught here.
    /// </summary>
    internal static class RatelCommand
    {
        /// <summary>
        /// Command to read the module serial number.
        /// </summary>
        public static string GetModuleSerialNumber(
            IRadioContext radioContext)
        {
            try
            {
                return radioContext.SerialNumber;
            }
            catch (IOException e)
            {
                throw new DownloaderException(
                    "Failed to read module serial",
                    e);
            }
        }

        /// <summary>
        /// Command to boot from flash upgrade section.
        /// </summary>
        public static void EnterBootloader(
            IRadioMacRegisterAccess reader)
        {
            try
            {
                // Writing this value to register 0xFFF switches the radio into its bootloader,
                // according to the summary above.
                reader.MacWriteRegister(
                    0xFFF,
                    0x54534C00);
            }
            catch (IOException e)
            {
                throw new DownloaderException(
                    "Failed to enter bootloader",
                    e);
            }
        }

        /// <summary>
        /// Command to read device serial number from module.
        /// </summary>
        /// <param name="reader">reader connection</param>
        /// <returns>Device serial</returns>
        public static string ReadCyneniaSerialNumber(
            IRadioMacRegisterAccess reader)
        {
            // A new extensions object is created per call, so nothing is cached between calls.
            RatelCyneniaExtensions cyneniaAccess = new RatelCyneniaExtensions(reader);
            return cyneniaAccess.CyneniaSerialNumber();
        }

        /// <summary>
        /// Command to write device serial number to module.
        /// </summary>
        /// <param name="reader">reader connection</param>
        /// <param name="serialNumber">serial number to write</param>
        public static void WriteCyneniaSerialNumber(
            IRadioMacRegisterAccess reader, string serialNumber)
        {
            RatelCyneniaExtensions cyneniaAccess = new RatelCyneniaExtensions(reader);
            cyneniaAccess.WriteSerialNumber(serialNumber);
        }

        /// <summary>
        /// Command to get current bootloader version.
        /// </summary>
        /// <param name="reader">Rfid reader protocol stream</param>
        /// <returns>Bootloader version number</returns>
        public static System.Version GetCyneniaBootloaderVersion(
            IRadioMacRegisterAccess reader)
        {
            RatelCyneniaExtensions cyneniaAccess = new RatelCyneniaExtensions(reader);
            return cyneniaAccess.CyneniaBootloaderVersion;
        }

        /// <summary>
        /// Command to get current firmware version.
        /// </summary>
        /// <param name="reader">Rfid reader protocol stream</param>
        /// <returns>Firmware version number</returns>
        public static System.Version GetCyneniaFirmwareVersion(
            IRadioMacRegisterAccess reader)
        {
            RatelCyneniaExtensions cyneniaAccess = new RatelCyneniaExtensions(reader);
            return cyneniaAccess.CyneniaFirmwareVersion;
        }
    }
}

namespace FirmwareLoader.Services
{
    /// <summary>
    /// Encapsulates information about the device.
    /// </summary>
    public class TargetInformation : ITargetInformation
    {
        /// <summary>
        /// Gets or sets the bootloader version.
        /// </summary>
        public string BootloaderVersion { get; set; }

        /// <summary>
        /// Gets or sets the firmware version.
        /// </summary>
        public string FirmwareVersion { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="TargetInformation"/> is in the bootloader.
        /// </summary>
        public bool IsInBootloader { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="TargetInformation"/>'s information is stale (a failure to collect the latest information).
        /// </summary>
        public bool IsStale { get; set; }

        /// <summary>
        /// Gets or sets the radio serial number.
        /// </summary>
        public string RadioSerialNumber { get; set; }

        /// <summary>
        /// Gets or sets the serial number.
        /// </summary>
        public string SerialNumber { get; set; }
    }
}

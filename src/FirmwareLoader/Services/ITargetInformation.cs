namespace FirmwareLoader.Services
{
    /// <summary>
    /// Encapsulates the current information about a target connection.
	/// </summary>
	public interface ITargetInformation
	{
		/// <summary>
		/// Gets or sets the bootloader version.
		/// </summary>
		string BootloaderVersion { get; set; }

		/// <summary>
		/// Gets or sets the firmware version.
		/// </summary>
		string FirmwareVersion { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this instance is in bootloader.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is in bootloader; otherwise, <c>false</c>.
		/// </value>
		bool IsInBootloader { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this instance is stale.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is stale; otherwise, <c>false</c>.
		/// </value>
		bool IsStale { get; set; }

		/// <summary>
		/// Gets or sets the radio serial number.
		/// </summary>
		string RadioSerialNumber { get; set; }

		/// <summary>
		/// Gets or sets the serial number.
		/// </summary>
		string SerialNumber { get; set; }
	}
}

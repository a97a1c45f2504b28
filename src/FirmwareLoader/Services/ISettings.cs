namespace FirmwareLoader.Services
{
	/// <summary>
	/// Encapsulates a set of persisted properties that govern the behaviour of this application.
	/// </summary>
	public interface ISettings
	{
		/// <summary>
		/// Gets or sets the name of the port.
		/// </summary>
		string PortName { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the Bluetooth module should be reset to a clean (unbonded) state.
		/// </summary>
        bool IsBluetoothResetEnabled { get; set; }

		/// <summary>
		/// Gets or sets the Bluetooth reset mode.
		/// </summary>
        string BluetoothResetMode { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the time should be synchronised.
		/// </summary>
        string SynchroniseClock { get; set; }

		/// <summary>
		/// Gets or sets the name of the firmware file.
		/// </summary>
		string Filename { get; set; }

		/// <summary>
		/// Saves this instance.
		/// </summary>
		void Save();
	}
}

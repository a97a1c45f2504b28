namespace FirmwareLoader
{
	/// <summary>
	/// An interface to a context whose properties can be altered during the course of the download.
	/// </summary>
	public interface IDownloadContext
	{
		/// <summary>
		/// Gets or sets the percentage of the download that is complete.
		/// </summary>
		int PercentComplete { get; set; }

		/// <summary>
		/// Gets a value indicating whether this instance is cancelled.
		/// </summary>
		bool IsCancelled { get; }

		/// <summary>
		/// Gets or sets the message to share with the host application/user.
		/// </summary>
		string Message { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this instance is alert.
		/// </summary>
        bool IsAlert { get; set; }
	}
}

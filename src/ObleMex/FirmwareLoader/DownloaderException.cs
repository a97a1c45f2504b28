/*
 * Exception type the firmware loader throws for bootloader failures, with message-only and
 * inner-exception constructors.
 */
using System;

namespace ObleMex.FirmwareLoader
{
    [Serializable]
    public class DownloaderException : ApplicationException
    {
        public DownloaderException()
        {
        }

        public DownloaderException(string message)
            : base(message)
        {
        }

        public DownloaderException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}

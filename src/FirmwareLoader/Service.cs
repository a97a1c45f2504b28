/*
 * Lazily builds one shared DownloaderViewModel from the default settings and a new
 * TargetInformation, so port-change handlers and other callers all reach the same instance.
 */
using System;
using FirmwareLoader.Services;
using FirmwareLoader.ViewModels;

namespace FirmwareLoader
{
    internal static class Service
    {
        static DownloaderViewModel downloaderViewModel;
        public static DownloaderViewModel DownloaderViewModel
        {
            get
            {
                // Holding the lock across the null check and creation keeps concurrent first calls
                // from each building an instance.
                lock (syncLock)
                {
                    if (downloaderViewModel == null)
                    {
                        downloaderViewModel = new DownloaderViewModel(Properties.Settings.Default, new TargetInformation());
                    }
                }
                return downloaderViewModel;
            }
        }
        static readonly object syncLock = new Object();
    }
}

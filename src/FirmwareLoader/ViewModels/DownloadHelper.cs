/*
 * Finds and checks firmware files with a .pff extension. FirstDownloaderFile picks one from the
 * application's per-user data folder. IsValidFileName runs a chain of cheap checks before it opens
 * the file to read its header, and on the first failure it either throws or returns false.
 */
namespace FirmwareLoader.ViewModels
{
    using System;
    using System.IO;
    using System.Windows.Forms;
    using ObleMex.FirmwareLoader;

    public static class DownloadHelper
    {
        public static string FirstDownloaderFile()
        {
            // Directory.GetFiles gives no set order, so with several .pff files the one returned
            // is whichever the file system lists first; with none the result is an empty string.
            string[] files = Directory.GetFiles(Application.UserAppDataPath, "*.pff");
            if (files.Length > 0)
            {
                return files[0];
            }
            return string.Empty;
        }

        public static bool IsValidFileName(string fileName, bool throwOnError)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                if (throwOnError)
                {
                    throw new ArgumentException("Please specify a valid file");
                }
                return false;
            }

            // The comparison ignores case, so both "fw.pff" and "FW.PFF" pass.
            if (!Path.GetExtension(fileName).Equals(".PFF", StringComparison.OrdinalIgnoreCase))
            {
                if (throwOnError)
                {
                    throw new ArgumentException("Please specify a PFF file");
                }
                return false;
            }

            if (!File.Exists(fileName))
            {
                if (throwOnError)
                {
                    throw new FileNotFoundException("File not found", fileName);
                }
                return false;
            }

            try
            {
                // We know the path and extension are correct so now
                // just check that it has a valid header
                using (new FirmwareReader(fileName, 50))
                {
                    return true;
                }
            }
            catch (IOException)
            {
                // Only IOException is turned into false here; other exception types from
                // FirmwareReader pass through even when throwOnError is false.
                if (throwOnError)
                {
                    throw;
                }
                return false;
            }
        }
    }
}

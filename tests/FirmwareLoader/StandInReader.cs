using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

namespace FirmwareLoader.Tests.FirmwareLoader
{
    /// <summary>
    /// Runs stubs/reader-standin.sh, the stand-in reader, on a pseudo-terminal port of its own.
    /// </summary>
    internal sealed class StandInReader : IDisposable
    {
        private static int count;
        private readonly Process process;
        private readonly StringBuilder log = new StringBuilder();

        public StandInReader(string serialNumber, string modes = "")
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            // Climbs from the test binary folder until a folder with a stubs directory is found.
            // TrimEnd('/') makes GetDirectoryName go up one level rather than just drop a trailing
            // slash.
            while (!Directory.Exists(Path.Combine(root, "stubs")))
            {
                root = Path.GetDirectoryName(root.TrimEnd('/'));
            }

            // The Interlocked counter gives each instance its own port, starting at
            // /dev/ttyUSB101.
            this.Port = "/dev/ttyUSB" + (100 + Interlocked.Increment(ref count));
            this.ImageFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".img");
            // Removes any file left at the port path, so the script can create its own there.
            File.Delete(this.Port);
            var start = new ProcessStartInfo("bash", string.Join(" ", Path.Combine(root, "stubs", "reader-standin.sh"), this.Port, serialNumber, this.ImageFile, modes))
            {
                UseShellExecute = false,
                RedirectStandardError = true,
            };
            this.process = Process.Start(start);
            // The lock is needed because ErrorDataReceived fires on another thread while Log may
            // be reading. Reading only starts at BeginErrorReadLine, so no line is lost before the
            // handler is attached.
            this.process.ErrorDataReceived += (s, e) =>
            {
                lock (this.log)
                {
                    this.log.AppendLine(e.Data);
                }
            };
            this.process.BeginErrorReadLine();

            DateTime begin = DateTime.Now;
            while (!this.Log.Contains("ready") && DateTime.Now.Subtract(begin).TotalSeconds < 20)
            {
                Thread.Sleep(50);
            }
        }

        public string Port { get; }

        public string ImageFile { get; }

        public string Log
        {
            get
            {
                lock (this.log)
                {
                    return this.log.ToString();
                }
            }
        }

        public void Dispose()
        {
            this.process.Kill();
            this.process.WaitForExit();
            File.Delete(this.Port);
            File.Delete(this.ImageFile);
        }
    }
}

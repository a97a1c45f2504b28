/*
 * Decorates another IStream2 so every read, write and timeout change passes through to it
 * unchanged and is also described in a formatted debug message. Reads report the received bytes as
 * hex with the offset, received count and requested count. Writes report the bytes sent, and
 * disposing this wrapper disposes the inner stream.
 */
using System;
using System.Globalization;
using System.Text;

using ObleMex.Rfid.RatelRadio;

namespace ObleMex.IO
{
    internal class DebugStream : IStream2, IDisposable
    {
        private bool disposed;
        private IStream2 stream;

        public DebugStream(IStream2 stream)
        {
            this.stream = stream;
        }

        public int BytesToRead
        {
            get { return this.stream.BytesToRead; }
        }

        public int ReadTimeout
        {
            get { return this.stream.ReadTimeout; }
            set
            {
                this.Debug("ReadTimeout changed to {0}", value);
                this.stream.ReadTimeout = value;
            }
        }

        public int Read(byte[] buffer, int offset, int count)
        {
            int result = this.stream.Read(buffer, offset, count);
            // Only the bytes actually received are shown, so asking for 8 at offset 0 and getting
            // 3 gives "[0:3/8]".
            this.Debug("Read= {0} [{1}:{2}/{3}]", this.ToHex(buffer, offset, result), offset, result, count);
            return result;
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            this.stream.Write(buffer, offset, count);
            // The message is built after the inner write returns, so a write that throws produces
            // no message.
            this.Debug("Write= {0} [{1}:{2}]", this.ToHex(buffer, offset, count), offset, count);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls harmless, and the inner stream is disposed
            // only on the first call.
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.stream.Dispose();
                }

                this.disposed = true;
            }
        }

        private void Debug(string message)
        {
        }

        private void Debug(string format, params object[] args)
        {
            // Every formatted message ends up in Debug(string), formatted with the invariant
            // culture.
            this.Debug(string.Format(CultureInfo.InvariantCulture, format, args));
        }

        private string ToHex(byte[] buffer, int offset, int count)
        {
            StringBuilder packetHex = new StringBuilder();
            for (int i = 0; i < count; i++)
            {
                packetHex.AppendFormat("{0:X2}", buffer[offset + i]);
            }

            return packetHex.ToString();
        }
    }
}

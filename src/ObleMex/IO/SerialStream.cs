/*
 * Adapts a System.IO.Ports.SerialPort to the IStream2 and IRadioTransport interfaces. The port is
 * opened in the constructor at 115200 baud, 8 data bits, no parity and one stop bit, with DTR and
 * RTS raised and a 2000 ms read timeout. It stays open until the object is disposed.
 */
using System;

using ObleMex.Rfid.RatelRadio;

namespace ObleMex.IO
{
    internal class SerialStream : IStream2, IRadioTransport, IDisposable
    {
        private bool disposed;
        private System.IO.Ports.SerialPort port;

        public SerialStream(string portName)
        {
            this.port = new System.IO.Ports.SerialPort(portName, 115200, System.IO.Ports.Parity.None, 8, System.IO.Ports.StopBits.One)
            {
                DtrEnable = true,
                RtsEnable = true,
                ReadTimeout = 2000
            };

            // Because the port opens here, construction fails with the port's own exception when
            // the port cannot be opened.
            this.port.Open();
        }

        public int BytesToRead
        {
            get { return this.port.BytesToRead; }
        }

        public int ReadTimeout
        {
            get { return this.port.ReadTimeout; }
            set
            {
                // The port is only touched when the value actually changes.
                if (this.port.ReadTimeout != value)
                {
                    this.port.ReadTimeout = value;
                }
            }
        }

        public virtual void Write(byte[] buffer, int offset, int count)
        {
            this.port.Write(buffer, offset, count);
        }

        public virtual byte ReadByte()
        {
            int value = this.port.ReadByte();
            // A negative value from ReadByte means the stream ended. It is turned into
            // EndOfStreamException instead of being cast to a byte.
            if (value < 0)
            {
                // Received EOF from stream
                throw new System.IO.EndOfStreamException();
            }

            return (byte)value;
        }

        public int Read(byte[] buffer, int offset, int count)
        {
            return this.port.Read(buffer, offset, count);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    // Close only runs on an open port, and the disposed flag keeps a second
                    // Dispose from touching the port again.
                    if (this.port.IsOpen)
                    {
                        this.port.Close();
                    }

                    this.port.Dispose();
                }

                this.disposed = true;
            }
        }
    }
}

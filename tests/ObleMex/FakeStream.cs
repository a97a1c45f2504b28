/*
 * Queue appends bytes or ASCII text and returns the same stream, so a test can build and fill one
 * in a single expression. Written keeps every byte sent, in order. ReadTimeout is only stored, so
 * a test can check that it is restored to its 2000 ms start value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ObleMex.IO;
using ObleMex.Rfid.RatelRadio;

namespace FirmwareLoader.Tests.ObleMex
{
    /// <summary>
    /// In-memory stream: reads come from queued bytes and time out once they run out; writes are
    /// kept.
    /// </summary>
    internal class FakeStream : IStream, IRadioTransport
    {
        private readonly Queue<byte> incoming = new Queue<byte>();

        public MemoryStream Written { get; } = new MemoryStream();

        public int ReadTimeout { get; set; } = 2000;

        public FakeStream Queue(params byte[] data)
        {
            foreach (byte b in data)
            {
                this.incoming.Enqueue(b);
            }

            return this;
        }

        public FakeStream Queue(string text)
        {
            return this.Queue(System.Text.Encoding.ASCII.GetBytes(text));
        }

        public int Read(byte[] buffer, int offset, int count)
        {
            if (this.incoming.Count == 0)
            {
                // Only an empty queue throws. Otherwise Read returns what is queued, up to count:
                // with 3 bytes queued and count 5, it returns 3.
                throw new TimeoutException();
            }

            int n = 0;
            while (n < count && this.incoming.Count > 0)
            {
                buffer[offset + n++] = this.incoming.Dequeue();
            }

            return n;
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            this.Written.Write(buffer, offset, count);
        }
    }
}

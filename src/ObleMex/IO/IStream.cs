/*
 * Minimal byte-stream contracts; IStream2 adds a count of pending input bytes and disposal.
 */
using System;

namespace ObleMex.IO
{
    internal interface IStream
    {
        int ReadTimeout { get; set; }
        int Read(byte[] buffer, int offset, int count);
        void Write(byte[] buffer, int offset, int count);
    }

    internal interface IStream2 : IStream, IDisposable
    {
        int BytesToRead { get; }
    }
}

/*
 * Reads an exact number of bytes by calling a read method repeatedly until the request is filled.
 */
using System;

namespace ObleMex.IO
{
    internal static class StreamExtensions
    {
        public static void ReadOrFail(this IStream stream, byte[] buffer, int offset, int count)
        {
            ReadOrFail(stream.Read, buffer, offset, count);
        }

        public static void ReadOrFail(Func<byte[], int, int, int> read, byte[] buffer, int offset, int count)
        {
            while (count > 0)
            {
                // Partial reads advance the window: for 8 bytes, reads of 3 and then 5 move the
                // offset from 0 to 3 to 8. A read that returns 0 bytes throws
                // EndOfStreamException.
                int bytesRead = read(buffer, offset, count);

                if (bytesRead == 0)
                {
                    throw new System.IO.EndOfStreamException("failed to read required bytes from stream");
                }

                offset += bytesRead;
                count -= bytesRead;
            }
        }
    }
}

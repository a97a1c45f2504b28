/*
 * Sends and receives CRLF-terminated ASCII lines over an IStream, reading one byte at a time.
 */
using System;

namespace ObleMex.IO
{
    internal static class AsciiStreamExtensions
    {
        public static void WriteLine(this IStream stream, string line)
        {
            if (!string.IsNullOrEmpty(line))
            {
                // Normalises the ending to CRLF: "a\n" and "a\r" become "a\r\n", a line with no
                // ending gets one, and "a\r\n" is left alone. Null or empty input sends nothing.
                if (line.EndsWith("\n", StringComparison.OrdinalIgnoreCase) && !line.EndsWith("\r\n", StringComparison.OrdinalIgnoreCase))
                {
                    line = line.Substring(0, line.Length - 1) + "\r\n";
                }
                else if (line.EndsWith("\r", StringComparison.OrdinalIgnoreCase))
                {
                    line = line + "\n";
                }
                else if (!line.EndsWith("\r\n", StringComparison.OrdinalIgnoreCase))
                {
                    line = line + "\r\n";
                }

                byte[] data = System.Text.Encoding.ASCII.GetBytes(line);
                stream.Write(data, 0, data.Length);
            }
        }

        public static string ReadLine(this IStream stream)
        {
            bool crReceived = false;
            byte[] b = new byte[1];
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            while (true)
            {
                stream.ReadOrFail(b, 0, 1);
                ms.WriteByte(b[0]);

                if (b[0] == '\n')
                {
                    // A line feed seen before any carriage return is kept and reading goes on.
                    // Only a line feed after a carriage return ends the line.
                    if (!crReceived)
                    {
                        continue;
                    }

                    break;
                }
                else if (b[0] == '\r')
                {
                    crReceived = true;
                }
            }

            // The last two bytes, the CR and LF, are cut off, so "OK\r\n" returns "OK" and a bare
            // "\r\n" returns an empty string.
            return System.Text.Encoding.ASCII.GetString(ms.ToArray(), 0, (int)ms.Length - 2);
        }
    }
}

/*
 * Runs one text command over an IStream: it writes the command line, then reads reply lines until
 * an empty line arrives outside a block opened by an LB header and closed by an LE header. The
 * lines and the measured timings are packed into an AsciiResponse. The timeout overload swaps the
 * stream's read timeout for the length of the exchange.
 */
using System;
using System.Collections.Generic;

using ObleMex.AsciiProtocolLite;
using ObleMex.IO;

namespace ObleMex.FirmwareLoader
{
    internal static class AsciiCommandExtensions
    {
        public static AsciiResponse Execute(this IStream stream, string command, int timeout)
        {
            // The previous timeout is restored in the finally block, so it comes back even when
            // the read times out or fails.
            int oldTimeout = stream.ReadTimeout;
            try
            {
                stream.ReadTimeout = timeout;
                return Execute(stream, command);
            }
            finally
            {
                stream.ReadTimeout = oldTimeout;
            }
        }

        public static AsciiResponse Execute(this IStream stream, string command)
        {
            var lines = new List<IAsciiLine>();
            try
            {
                var startTime = DateTime.Now;
                var firstLineDuration = TimeSpan.Zero;
                stream.WriteLine(command);

                // This flag is set between an LB line and an LE line. While it is set, empty lines
                // are kept as lines instead of ending the reply.
                bool longLineDetected = false;

                while (true)
                {
                    string line = stream.ReadLine();
                    // Measured when the first line is read, so the recorded first-response time is
                    // the time to that line.
                    if (lines.Count == 0)
                    {
                        firstLineDuration = DateTime.Now.Subtract(startTime);
                    }

                    if (string.IsNullOrEmpty(line) && !longLineDetected)
                    {
                        var fullResponseDuration = DateTime.Now.Subtract(startTime);
                        // CommandTimeout records the stream's timeout at this moment, which under
                        // the timeout overload is the temporarily set value.
                        return new AsciiResponse(lines)
                        {
                            Command = command,
                            CommandTimeout = stream.ReadTimeout,
                            CompleteResponse = fullResponseDuration,
                            FirstResponse = firstLineDuration,
                            StartTime = startTime
                        };
                    }
                    else
                    {
                        var asciiLine = new AsciiLine(line);
                        lines.Add(asciiLine);

                        // Header matching is case-sensitive here, so lowercase lb or le headers
                        // neither open nor close a block.
                        if (asciiLine.Header.Equals("LB"))
                        {
                            longLineDetected = true;
                        }
                        else if (asciiLine.Header.Equals("LE"))
                        {
                            longLineDetected = false;
                        }
                    }
                }
            }
            catch (TimeoutException)
            {
                throw;
            }
        }
    }
}

/*
 * Tests the line-based ASCII command layer over FakeStream and the typed command helpers over
 * FakeExecute. WriteLine turns any line ending into one CR LF, and ReadLine ends a line only at CR
 * LF. Execute sends a command and gathers response lines until a blank line, using a temporary
 * read timeout. FakeExecute records the command and timeout it was given and replays fixed reply
 * lines, so the helpers' command text and reply parsing can be checked without a stream.
 */
using System;
using System.Linq;
using System.Text;
using ObleMex.AsciiProtocolLite;
using ObleMex.FirmwareLoader;
using ObleMex.IO;
using Xunit;

namespace FirmwareLoader.Tests.ObleMex
{
    public class AsciiProtocolTests
    {
        private static string Sent(FakeStream stream)
        {
            return Encoding.ASCII.GetString(stream.Written.ToArray());
        }

        [Theory]
        [InlineData(".vr", ".vr\r\n")]
        [InlineData(".vr\n", ".vr\r\n")]
        [InlineData(".vr\r", ".vr\r\n")]
        [InlineData(".vr\r\n", ".vr\r\n")]
        [InlineData("", "")]
        public void WriteLineEndsInOneCrLf(string line, string expected)
        {
            var stream = new FakeStream();
            // An empty line sends nothing at all, not even CR LF.
            stream.WriteLine(line);
            Assert.Equal(expected, Sent(stream));
        }

        [Fact]
        public void ReadLineKeepsLfBeforeCrAndStopsAtCrLf()
        {
            // A lone LF doesn't end a line, so "a\nb" comes back whole. The CR LF that follows
            // gives an empty line.
            var stream = new FakeStream().Queue("a\nb\r\n\r\nrest");
            Assert.Equal("a\nb", stream.ReadLine());
            Assert.Equal(string.Empty, stream.ReadLine());
        }

        [Fact]
        public void ExecuteReadsUntilBlankLineKeepingBlankLinesInsideLongLines()
        {
            // The blank line between LB and LE lies inside a long-line block, so it doesn't end
            // the response. The blank line after OK: does, and "next" stays unread.
            var stream = new FakeStream().Queue("LB: start\r\n\r\nLE: end\r\nOK:\r\n\r\nnext");
            stream.ReadTimeout = 2000;

            AsciiResponse response = stream.Execute(".xx", 500);

            Assert.Equal(".xx\r\n", Sent(stream));
            Assert.Equal(new[] { "LB", string.Empty, "LE", "OK" }, response.Select(line => line.Header));
            Assert.True(response.IsComplete);
            Assert.True(response.IsOk);
            // The command timeout is kept on the response, and the stream's own 2000 ms
            // ReadTimeout is back in place afterwards.
            Assert.Equal(500, response.CommandTimeout);
            Assert.Equal(2000, stream.ReadTimeout);
        }

        [Fact]
        public void ExecuteTimeoutRestoresTheReadTimeout()
        {
            var stream = new FakeStream();
            // Nothing is queued, so the first read throws. ReadTimeout is restored even on that
            // path.
            Assert.Throws<TimeoutException>(() => stream.Execute(".vr", 100));
            Assert.Equal(2000, stream.ReadTimeout);
        }

        [Fact]
        public void ResponsesReadHeadersIgnoringCase()
        {
            // Headers match regardless of case. Only the first ": " splits a line, so "a: b" is
            // kept whole. A missing header reads as an empty string. The "er" line makes the
            // response complete but not OK.
            var version = new VersionResponse(new IAsciiLine[]
            {
                new AsciiLine("US: 1166000123"),
                new AsciiLine("uf: 2.1.0"),
                new AsciiLine("XX: a: b"),
                new AsciiLine("no colon"),
                new AsciiLine("er: 005"),
            });

            Assert.Equal("1166000123", version.UnitSerialNumber);
            Assert.Equal("2.1.0", version.UnitFirmware);
            Assert.Equal("a: b", version.LineValue("XX"));
            Assert.Equal(string.Empty, version.RadioSerialNumber);
            Assert.True(version.IsComplete);
            Assert.False(version.IsOk);
            Assert.False(new AsciiResponse().IsComplete);
        }

        private class FakeExecute : IAsciiExecute
        {
            private readonly string[] reply;

            public FakeExecute(params string[] reply)
            {
                this.reply = reply;
            }

            public string Command { get; private set; }

            public int Timeout { get; private set; }

            public AsciiResponse Execute(string command)
            {
                return this.Execute(command, 0);
            }

            public AsciiResponse Execute(string command, int timeoutMilliseconds)
            {
                this.Command = command;
                this.Timeout = timeoutMilliseconds;
                // Every call returns the same reply lines, whatever command is given.
                return new AsciiResponse(Array.ConvertAll(this.reply, line => (IAsciiLine)new AsciiLine(line)));
            }
        }

        [Theory]
        [InlineData(BluetoothResetMode.Hid, ".bt -m hid -x")]
        [InlineData(BluetoothResetMode.Hii, ".bt -m hii -x")]
        [InlineData(BluetoothResetMode.Spp, ".bt -m spp -x")]
        [InlineData(BluetoothResetMode.None, ".bt -x")]
        public void BluetoothResetCommandFollowsTheMode(BluetoothResetMode mode, string command)
        {
            var commander = new FakeExecute("OK:");
            commander.ExecuteBluetoothReset(mode);
            Assert.Equal(command, commander.Command);
            // The reset uses a 20000 ms timeout for every mode.
            Assert.Equal(20000, commander.Timeout);
        }

        [Fact]
        public void CommandsSendAndParseTheReadersFormat()
        {
            // 9 is not a member of the enum, so no command is built.
            Assert.Throws<ArgumentException>(() => new FakeExecute("OK:").ExecuteBluetoothReset((BluetoothResetMode)9));

            var date = new FakeExecute("DA: 2026-12-14", "OK:");
            Assert.Equal(new DateTime(2026, 12, 14), date.ExecuteSetDate(new DateTime(2026, 12, 14, 9, 5, 3)));
            // The date is sent as yyMMdd: 14 December 2026 becomes "261214" and the time of day is
            // dropped. The date returned is parsed from the DA reply.
            Assert.Equal(".da -s261214", date.Command);

            var time = new FakeExecute("TM: 09:05:03", "OK:");
            Assert.Equal(new TimeSpan(9, 5, 3), time.ExecuteSetTime(new TimeSpan(9, 5, 3)));
            // The time is sent as HHmmss: 9:05:03 becomes "090503".
            Assert.Equal(".tm -s090503", time.Command);
            Assert.Equal(new TimeSpan(9, 5, 3), time.ExecuteGetTime());

            // An ER reply makes the helper throw a plain Exception, and a date not in yyyy-MM-dd
            // form throws FormatException.
            Assert.Throws<Exception>(() => new FakeExecute("ER: 001").ExecuteGetDate());
            Assert.Throws<FormatException>(() => new FakeExecute("DA: 14/12/2026", "OK:").ExecuteGetDate());
        }
    }
}

/*
 * Tests CyneniaDataPacket framing and the bootloader commands over FakeStream. A packet built from
 * its fields serialises with a start byte, a length and a 16-bit checksum, and it reads back to
 * the same command and parameters. Corrupting any checked byte makes the read throw IOException
 * naming the problem. The bootloader helpers turn wrong, missing or failed replies into
 * DownloaderException.
 */
using System.IO;
using System.Linq;
using ObleMex.FirmwareLoader;
using ObleMex.IO.Packet;
using Xunit;

namespace FirmwareLoader.Tests.ObleMex
{
    public class CyneniaPacketTests
    {
        /// <summary>
        /// Builds the raw bytes the bootloader would send back.
        /// </summary>
        private static byte[] Reply(byte command, byte options, params byte[] parameters)
        {
            return new CyneniaDataPacket(0x01, command, options, parameters).ToArray();
        }

        [Fact]
        public void FramesHeaderLengthAndChecksum()
        {
            byte[] frame = new CyneniaDataPacket(0x01, 0xF4, 0x00, new byte[] { 0x5E, 0xC3 }).ToArray();

            // 02+00+01+F4+00+02+00+5E+C3 = 0x21A
            Assert.Equal(new byte[] { 0x02, 0x00, 0x01, 0xF4, 0x00, 0x02, 0x00, 0x5E, 0xC3, 0x1A, 0x02 }, frame);

            var stream = new FakeStream().Queue(frame);
            CyneniaDataPacket read = stream.ReadCyneniaDataPacket();
            Assert.Equal(0xF4, read.Command);
            Assert.Equal(new byte[] { 0x5E, 0xC3 }, read.GetParameters());
            // IsCommandFor matches a request to its reply.
            Assert.True(new CyneniaDataPacket(0x01, 0xF4).IsCommandFor(read));
        }

        [Theory]
        [InlineData(0, 0x03, "start of packet")]
        [InlineData(1, 0x01, "RFU")]
        [InlineData(6, 0x09, "Invalid length")]
        [InlineData(9, 0x00, "checksum low")]
        [InlineData(10, 0x00, "checksum high")]
        public void RejectsMalformedPackets(int index, byte value, string reason)
        {
            byte[] frame = Reply(0xF4, 0x00, 0x5E, 0xC3);
            // Each case corrupts one byte of a valid 11-byte reply. Bytes 9 and 10 hold the
            // checksum, low byte first.
            frame[index] = value;

            var e = Assert.Throws<IOException>(() => new FakeStream().Queue(frame).ReadCyneniaDataPacket());
            Assert.Contains(reason, e.Message);
        }

        [Fact]
        public void BootloaderCommandsTurnBadRepliesIntoDownloaderExceptions()
        {
            var echo = new FakeStream().Queue(Reply(0x01, 0x00, 1, 2));
            // A reply whose command isn't the echo request's is rejected as unexpected.
            Assert.Contains("unexpected response", Assert.Throws<DownloaderException>(() => echo.ConfirmInBootloader()).Message);

            var silent = new FakeStream();
            // Nothing is queued, so the read times out and that is reported as no response.
            Assert.Contains("No response", Assert.Throws<DownloaderException>(() => silent.ConfirmInBootloader()).Message);

            var garbage = new FakeStream().Queue(0x55);
            // A single byte that begins no valid packet fails too.
            Assert.Throws<DownloaderException>(() => garbage.ConfirmInBootloader());
            // The lost ACK is answered with seven zero bytes after the echo request.
            Assert.Equal(new byte[7], garbage.Written.ToArray().Skip(9));

            var erase = new FakeStream().Queue(Reply(0xF4, 0x01, 0x42));
            Assert.Equal("Error erasing memory 42", Assert.Throws<DownloaderException>(() => erase.EraseMemory()).Message);
            // Options 0x01 marks a failed erase, and the parameter byte appears in the message in
            // hex. The read timeout is back at 2000 ms afterwards.
            Assert.Equal(2000, erase.ReadTimeout);

            var write = new FakeStream().Queue(Reply(0xF2, 0x01, 0x07));
            Assert.Equal("Error writing block 07", Assert.Throws<DownloaderException>(() => write.WriteBlock(new byte[216])).Message);

            byte[] corrupt = Reply(0xF2, 0x00, 0x00);
            // Changing the parameter byte leaves the checksum wrong. The read then fails, and
            // WriteBlock reports a general command error.
            corrupt[7] = 0xFF;
            var broken = new FakeStream().Queue(corrupt);
            Assert.Equal("Command error writing block", Assert.Throws<DownloaderException>(() => broken.WriteBlock(new byte[4])).Message);
        }
    }
}

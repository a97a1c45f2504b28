/*
 * Unit tests for the radio host protocol, driven by scripted byte replies. Scripted FakeStream
 * replies feed RadioConnection and the layers above it, and tests check the decoded results and
 * the exact bytes written. The Registers fake replaces the transport with an in-memory register
 * map for the Cynenia serial and low-power configuration logic. Every reply a test needs is queued
 * before the call, in the order the code under test reads it.
 */
using System.Collections.Generic;
using System.IO;
using ObleMex.FirmwareLoader;
using ObleMex.Rfid.RatelRadio;
using ObleMex.ZebraLowPower;
using Xunit;

namespace FirmwareLoader.Tests.ObleMex
{
    public class RadioProtocolTests
    {
        /// <summary>
        /// Builds an 8-byte header, then one little-endian 32-bit word per payload value. The type
        /// goes at offset 2 and the word count at offset 4; bytes 0-1 and 6-7 stay zero. For
        /// example, two payload words give a 16-byte packet.
        /// </summary>
        private static byte[] Packet(HostCommandPacketType type, params uint[] payload)
        {
            byte[] data = new byte[8 + (payload.Length * 4)];
            HostToMac.WriteUInt16(data, 2, (ushort)type);
            HostToMac.WriteUInt16(data, 4, (ushort)payload.Length);
            for (int i = 0; i < payload.Length; i++)
            {
                HostToMac.WriteUInt32(data, 8 + (i * 4), payload[i]);
            }

            return data;
        }

        /// <summary>
        /// A register reply reuses the layout of a read request for the same address, with the
        /// value filled in at offset 4.
        /// </summary>
        private static byte[] RegisterReply(ushort address, uint value)
        {
            byte[] data = HostRegisterRequest.Read(address).ToArray();
            HostToMac.WriteUInt32(data, 4, value);
            return data;
        }

        /// <summary>
        /// Expected bytes: the write request has flag 0x01 at byte 0, address 0x0500 at offset 2
        /// and value 0xAABBCCDD at offset 4, each stored low byte first. The read request has flag
        /// 0x00 and address 0x0FF0, with a zero value field.
        /// </summary>
        [Fact]
        public void RegisterRequestsAreLittleEndian()
        {
            var transport = new FakeStream().Queue(RegisterReply(0x0FF0, 0x01020304));
            var connection = new RadioConnection(transport);

            connection.WriteRegister(0x0500, 0xAABBCCDD);
            Assert.Equal(0x01020304u, connection.ReadRegister(0x0FF0));

            Assert.Equal(
                new byte[] { 0x01, 0x00, 0x00, 0x05, 0xDD, 0xCC, 0xBB, 0xAA, 0x00, 0x00, 0xF0, 0x0F, 0, 0, 0, 0 },
                transport.Written.ToArray());
        }

        [Fact]
        public void OemReadTakesTheDataPacketWhenThereIsOne()
        {
            // Each word read is scripted as a 0x0500 register reply carrying the address, a
            // CommandBegin for CMD_RDOEM and a CommandEnd with status 0. The begin and end share a
            // sequence number (1, then 2). Only the first word gets an OemConfigurationRead
            // packet, so the second word comes back as 0.
            var transport = new FakeStream()
                .Queue(RegisterReply(0x0500, 0x1F0))
                .Queue(Packet(HostCommandPacketType.CommandBegin, (uint)MacCommand.CMD_RDOEM, 1))
                .Queue(Packet(HostCommandPacketType.OemConfigurationRead, 0x1F0, 0x12345678))
                .Queue(Packet(HostCommandPacketType.CommandEnd, 1, 0))
                .Queue(RegisterReply(0x0500, 0x1F1))
                .Queue(Packet(HostCommandPacketType.CommandBegin, (uint)MacCommand.CMD_RDOEM, 2))
                .Queue(Packet(HostCommandPacketType.CommandEnd, 2, 0));
            var oem = new RadioMacAndOemStream(new RadioConnection(transport));

            Assert.Equal(new[] { 0x12345678, 0 }, oem.MacReadOemData(0x1F0, 2));
        }

        [Fact]
        public void UnexpectedPacketsAreIOExceptions()
        {
            // A CommandEnd whose status is 5 instead of 0 must fail, and the message must mention
            // the status.
            var failedEnd = new FakeStream()
                .Queue(Packet(HostCommandPacketType.CommandBegin, (uint)MacCommand.CMD_WROEM, 1))
                .Queue(Packet(HostCommandPacketType.CommandEnd, 1, 5));
            var oem = new RadioMacAndOemStream(new RadioConnection(failedEnd));
            Assert.Contains("status", Assert.Throws<IOException>(() => oem.MacWriteOemRegister(0x1F0, 1)).Message);

            // ClearMacError gets a CommandBegin for a different command, CMD_RDOEM.
            var wrongCommand = new FakeStream().Queue(Packet(HostCommandPacketType.CommandBegin, (uint)MacCommand.CMD_RDOEM, 1));
            Assert.Throws<IOException>(() => new RadioCommands(new RadioConnection(wrongCommand)).ClearMacError());

            // The data packet names address 0x1F4, but 0x1F0 was requested.
            var otherAddress = new FakeStream()
                .Queue(RegisterReply(0x0500, 0x1F0))
                .Queue(Packet(HostCommandPacketType.CommandBegin, (uint)MacCommand.CMD_RDOEM, 1))
                .Queue(Packet(HostCommandPacketType.OemConfigurationRead, 0x1F4, 1));
            Assert.Throws<IOException>(() => new RadioMacAndOemStream(new RadioConnection(otherAddress)).MacReadOemRegister(0x1F0));

            var noBegin = new FakeStream().Queue(Packet(HostCommandPacketType.CommandEnd, 1, 0));
            Assert.Throws<IOException>(() => new RadioContextAdapter(noBegin).Commands.ClearMacError());

            // The transport's IOException must reach the caller of EnterBootloader as a
            // DownloaderException.
            var broken = new RadioContextAdapter(new ThrowingTransport());
            Assert.Throws<DownloaderException>(() => RatelCommand.EnterBootloader(broken.MacAndOem));
        }

        [Fact]
        public void SerialNumberIsReadFromTheStringDescriptor()
        {
            byte[] text = System.Text.Encoding.Unicode.GetBytes("R1234");
            // The reply is a string descriptor: byte 0 is the total length (10 bytes of UTF-16
            // text plus the 2-byte header = 12), byte 1 is type 3, then the text.
            var transport = new FakeStream().Queue((byte)(text.Length + 2), 3).Queue(text);

            Assert.Equal("R1234", RatelCommand.GetModuleSerialNumber(new RadioContextAdapter(transport)));
            // This is the standard USB GET_DESCRIPTOR setup packet. It asks for string descriptor
            // index 3 in language 0x0409, up to 0x00FF bytes, with multi-byte fields low byte
            // first.
            Assert.Equal(new byte[] { 0x80, 0x06, 0x03, 0x03, 0x09, 0x04, 0xFF, 0x00 }, transport.Written.ToArray());

            // Descriptor type 4 where 3 is expected must be rejected.
            var wrongType = new FakeStream().Queue(12, 4);
            Assert.Throws<DownloaderException>(() => RatelCommand.GetModuleSerialNumber(new RadioContextAdapter(wrongType)));
        }

        /// <summary>
        /// Every read and write throws IOException, so any I/O fails straight away.
        /// </summary>
        private class ThrowingTransport : IRadioTransport
        {
            public int Read(byte[] buffer, int offset, int count)
            {
                throw new IOException();
            }

            public void Write(byte[] buffer, int offset, int count)
            {
                throw new IOException();
            }
        }

        /// <summary>
        /// MAC and OEM register access share one dictionary, and unset addresses read as 0. Block
        /// transfers, MAC error clearing and connection calls throw, so a test fails if the code
        /// under test uses them.
        /// </summary>
        private class Registers : IRadioMacAndOem, IRadioContext
        {
            public Dictionary<uint, uint> Values { get; } = new Dictionary<uint, uint>();

            /// <summary>
            /// When set, writes are dropped silently, so read-back checks see the old value.
            /// </summary>
            public bool IgnoreWrites { get; set; }

            public string SerialNumber => "R1234";

            public IRadioCommands Commands => null;

            public IRadioMacAndOem MacAndOem => this;

            public uint MacReadRegister(ushort address) => this.MacReadOemRegister(address);

            public void MacWriteRegister(ushort address, uint value) => this.MacWriteOemRegister(address, value);

            public uint MacReadOemRegister(uint address) => this.Values.TryGetValue(address, out uint value) ? value : 0;

            public void MacWriteOemRegister(uint address, uint data)
            {
                if (!this.IgnoreWrites)
                {
                    this.Values[address] = data;
                }
            }

            public int[] MacReadOemData(int address, int count) => throw new System.NotSupportedException();

            public void MacWriteOemData(int address, int[] data) => throw new System.NotSupportedException();

            public void ClearMacError() => throw new System.NotSupportedException();

            public void Connect() => throw new System.NotSupportedException();

            public void Disconnect() => throw new System.NotSupportedException();
        }

        [Fact]
        public void CyneniaRegistersRoundTripSerialAndVersions()
        {
            var radio = new Registers();
            radio.Values[0x0FF0] = 0x01020304;

            RatelCommand.WriteCyneniaSerialNumber(radio, "1097000123");
            // 0x37393031 holds the ASCII bytes of "1097" with the first character in the low byte.
            // The dictionary indexer throws on a missing key, so the second assert also proves
            // 0x0FFB was written with zero.
            Assert.Equal(0x37393031u, radio.Values[0x0FF8]);
            Assert.Equal(0u, radio.Values[0x0FFB]);
            Assert.Equal("1097000123", RatelCommand.ReadCyneniaSerialNumber(radio));
            Assert.Equal(new System.Version(1, 2, 3, 4), RatelCommand.GetCyneniaBootloaderVersion(radio));
            Assert.Throws<System.ArgumentException>(() => RatelCommand.WriteCyneniaSerialNumber(radio, "12345678901234567"));
        }

        [Fact]
        public void LowPowerAssessmentHasThreeOutcomes()
        {
            var radio = new Registers();
            var log = new StringWriter();

            // The first update writes to the empty map and logs the context's serial number. The
            // second call finds the written values still there.
            Assert.Equal(Assessment.Modified, DarterConfiguration.UpdateForLowPower(log, radio));
            Assert.Contains("R1234", log.ToString());
            Assert.Equal(Assessment.AlreadyModified, DarterConfiguration.UpdateForLowPower(log, radio));

            // The writes never take effect, so the update must report Failed.
            var stubborn = new Registers { IgnoreWrites = true };
            Assert.Equal(Assessment.Failed, DarterConfiguration.UpdateForLowPower(log, stubborn));
        }
    }
}

using ObleMex.IO.Packet;

namespace ObleMex.Rfid.RatelRadio
{
    /// <summary>
    /// Register request, 8 bytes: access (0x00 read, 0x01 write), 0x00, 16-bit address, then the
    /// 32-bit value (0 on a read), little-endian. A read is answered in the same layout.
    /// </summary>
    internal class HostRegisterRequest : DataPacket
    {
        private HostRegisterRequest(byte access, ushort address, uint value)
            : base(8)
        {
            this.PacketData[0] = access;
            HostToMac.WriteUInt16(this.PacketData, 2, address);
            HostToMac.WriteUInt32(this.PacketData, 4, value);
        }

        public static HostRegisterRequest Read(ushort address)
        {
            return new HostRegisterRequest(0x00, address, 0);
        }

        public static HostRegisterRequest Write(ushort address, uint value)
        {
            return new HostRegisterRequest(0x01, address, value);
        }
    }

    /// <summary>
    /// The 8-byte answer to a register read; its last four bytes carry the value.
    /// </summary>
    internal class HostRegisterResponse : DataPacket
    {
        public HostRegisterResponse(byte[] data)
            : base(data)
        {
        }

        public byte[] GetData()
        {
            byte[] data = new byte[4];
            System.Buffer.BlockCopy(this.PacketData, 4, data, 0, data.Length);
            return data;
        }
    }

    /// <summary>
    /// Requests sent to the radio outside the register protocol.
    /// </summary>
    internal class HostCommandRequest : DataPacket
    {
        private HostCommandRequest(byte[] data)
            : base(data)
        {
        }

        /// <summary>
        /// USB-style GET_DESCRIPTOR for the serial number string; the answer is a string
        /// descriptor: length, 3, then UTF-16LE text.
        /// </summary>
        public static HostCommandRequest GetSerialNumber()
        {
            return new HostCommandRequest(new byte[] { 0x80, 0x06, 0x03, 0x03, 0x09, 0x04, 0xFF, 0x00 });
        }
    }

    /// <summary>
    /// Little-endian conversions between the radio's byte order and host values.
    /// </summary>
    internal static class HostToMac
    {
        public static ushort ReadUInt16(byte[] data, int offset)
        {
            return (ushort)(data[offset] | (data[offset + 1] << 8));
        }

        public static uint ReadUInt32(byte[] data, int offset)
        {
            return ReadUInt16(data, offset) | ((uint)ReadUInt16(data, offset + 2) << 16);
        }

        public static void WriteUInt16(byte[] data, int offset, ushort value)
        {
            data[offset] = (byte)value;
            data[offset + 1] = (byte)(value >> 8);
        }

        public static void WriteUInt32(byte[] data, int offset, uint value)
        {
            WriteUInt16(data, offset, (ushort)value);
            WriteUInt16(data, offset + 2, (ushort)(value >> 16));
        }
    }

    internal static class OemConvert
    {
        public static uint ToUInt32Value(byte[] data)
        {
            return HostToMac.ReadUInt32(data, 0);
        }
    }
}

/*
 * Builds and reads framed packets with this layout: two fixed leading bytes, destination, command,
 * option flags, a little-endian 16-bit parameter length, the parameters, and a little-endian
 * 16-bit checksum. Without data a packet is 9 bytes long.
 */
using System;

namespace ObleMex.IO.Packet
{
    internal class CyneniaDataPacket : DataPacket
    {
        public CyneniaDataPacket(byte[] data)
            : base(data)
        {
        }

        public CyneniaDataPacket(byte destination, byte command)
            : this(destination, command, 0)
        {
        }

        public CyneniaDataPacket(byte destination, byte command, byte optionFlags)
            : this(destination, command, optionFlags, null)
        {
        }

        public CyneniaDataPacket(byte destination, byte command, byte optionFlags, byte[] data)
            : base(data == null ? new byte[9] : new byte[9 + data.Length])
        {
            if (data != null)
            {
                Buffer.BlockCopy(data, 0, this.PacketData, 7, data.Length);
            }

            this.PacketData[0] = 0x02;
            this.PacketData[1] = 0x00;
            this.PacketData[2] = destination;
            this.PacketData[3] = command;
            this.PacketData[4] = optionFlags;
            // The length is stored low byte first, so 300 parameter bytes give 44 then 1. More
            // than 65535 parameter bytes make Convert.ToByte throw OverflowException.
            this.PacketData[5] = Convert.ToByte((this.PacketData.Length - 9) % 256);
            this.PacketData[6] = Convert.ToByte((this.PacketData.Length - 9) / 256);

            // The checksum is the plain sum of every byte before the last two, stored low byte
            // first. For destination 1, command 1 and no data the sum is 4, so the packet ends 04
            // 00.
            int sum = 0;
            for (int i = 0; i < this.PacketData.Length - 2; i++)
            {
                sum += this.PacketData[i];
            }

            this.PacketData[this.PacketData.Length - 2] = Convert.ToByte((sum % 256));
            this.PacketData[this.PacketData.Length - 1] = Convert.ToByte((sum / 256) % 256);
        }

        public byte Destination
        {
            get { return this.PacketData[2]; }
        }

        public byte Command
        {
            get { return this.PacketData[3]; }
        }

        public byte Options
        {
            get { return this.PacketData[4]; }
        }

        public int ParametersLength
        {
            // The length is read back from the same two bytes, so this also works on packets
            // wrapped from received data.
            get { return this.PacketData[5] + (this.PacketData[6] * 256); }
        }

        public byte[] GetParameters()
        {
            byte[] parameters = new byte[this.ParametersLength];
            // Copies ParametersLength bytes from offset 7. A received packet shorter than its
            // stated length makes BlockCopy throw.
            Buffer.BlockCopy(this.PacketData, 7, parameters, 0, parameters.Length);

            return parameters;
        }

        public bool IsCommandFor(CyneniaDataPacket response)
        {
            // A reply is paired with this request by command and destination only.
            return response != null && response.Command == this.Command && response.Destination == this.Destination;
        }
    }
}

/*
 * Base holder for a packet's raw bytes, which subclasses fill and read through the protected
 * PacketData property. Sending goes through ToArray, which first calls the PrepareToSend hook and
 * then returns a copy. The text forms show the type, the length and, for short packets, the bytes
 * in hex.
 */
using System;
using System.Globalization;
using System.Text;

namespace ObleMex.IO.Packet
{
    internal class DataPacket
    {
        private byte[] data;

        public DataPacket(int size)
        {
            this.data = new byte[size];
        }

        public DataPacket(byte[] packet)
        {
            // The array is kept as given, not copied, so later changes to it show in the packet.
            this.data = packet;
        }

        public int Length
        {
            get
            {
                return this.data != null ? this.data.Length : 0;
            }
        }

        public string HexPacket
        {
            get
            {
                StringBuilder packetHex = new StringBuilder();
                if (this.PacketData != null)
                {
                    for (int i = 0; i < this.PacketData.Length; i++)
                    {
                        packetHex.AppendFormat("{0:X2}", this.PacketData[i]);
                    }
                }

                return packetHex.ToString();
            }
        }

        protected byte[] PacketData
        {
            // Returns the live array rather than a copy, which is how subclass constructors write
            // their header and checksum bytes.
            get { return this.data; }
        }

        public static string ToString(IFormatProvider provider, DataPacket packet)
        {
            if (packet == null)
            {
                throw new ArgumentNullException("packet");
            }

            // Hex is included only for packets shorter than 128 bytes, so larger packets print
            // just the type name and length.
            return string.Format(
                provider,
                "{0} {1} bytes {2}",
                packet.GetType().Name,
                packet.Length,
                packet.Length < 128 ? packet.HexPacket : string.Empty);
        }

        public virtual void PrepareToSend()
        {
            // Do nothing
        }

        public byte[] ToArray()
        {
            // Subclasses override PrepareToSend to finish the bytes before they are copied. A null
            // array gives an empty result.
            this.PrepareToSend();
            byte[] result;
            if (this.data == null)
            {
                result = new byte[0];
            }
            else
            {
                result = new byte[this.data.Length];
                Buffer.BlockCopy(this.data, 0, result, 0, result.Length);
            }

            return result;
        }

        public override string ToString()
        {
            return ToString(CultureInfo.InvariantCulture, this);
        }
    }
}

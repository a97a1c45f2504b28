/*
 * Turns raw packets from the radio into typed objects and checks that they are what the caller
 * expects. HostCommandPacketFactory reads the packet type at header bytes 2–3 and picks a
 * subclass. Callers then narrow the result with As, AsCommandBeginFor, AsCommandEndSuccess or
 * ForAddress, each of which throws IOException on a mismatch. Subclasses read their payload fields
 * through PayloadWord, which checks bounds first.
 */
using System.IO;
using ObleMex.IO.Packet;

namespace ObleMex.Rfid.RatelRadio
{
    /// <summary>
    /// A packet from the radio: an 8-byte header (version, flags, 16-bit packet type, payload
    /// length in 4-byte words, 2 reserved bytes), then the payload, little-endian throughout.
    /// </summary>
    internal class HostCommandPacket : DataPacket
    {
        public HostCommandPacket(byte[] data)
            : base(data)
        {
        }

        public HostCommandPacketType PacketType
        {
            // Read low byte first from header bytes 2 and 3.
            get { return (HostCommandPacketType)HostToMac.ReadUInt16(this.PacketData, 2); }
        }

        /// <summary>
        /// Throws IOException when the packet is not of the expected kind.
        /// </summary>
        public T As<T>()
            where T : HostCommandPacket
        {
            // This succeeds only if the factory built that subclass; a packet of an unlisted type
            // stays a plain HostCommandPacket and always fails here.
            if (this is T result)
            {
                return result;
            }

            throw new IOException(string.Format("Expected {0} but received packet type {1}", typeof(T).Name, this.PacketType));
        }

        public HostCommandPacketCommandBegin AsCommandBeginFor(MacCommand command)
        {
            var begin = this.As<HostCommandPacketCommandBegin>();
            // The packet must be a begin packet, and its command must match the one the caller
            // sent.
            if (begin.Command != command)
            {
                throw new IOException(string.Format("Expected begin of {0} but received {1}", command, begin.Command));
            }

            return begin;
        }

        public HostCommandPacketCommandEnd AsCommandEndSuccess()
        {
            var end = this.As<HostCommandPacketCommandEnd>();
            // A status other than Success becomes an IOException carrying that status.
            if (end.Status != MacErrorCode.Success)
            {
                throw new IOException(string.Format("Command failed with status {0}", end.Status));
            }

            return end;
        }

        /// <summary>
        /// Reads the payload word at the given index; a payload too short for it is an IOException.
        /// </summary>
        protected uint PayloadWord(int index)
        {
            // The payload starts after the 8-byte header. For example, index 1 gives offset 12, so
            // Length must be at least 16.
            int offset = 8 + (index * 4);
            if (offset + 4 > this.Length)
            {
                throw new IOException("Packet payload too short");
            }

            return HostToMac.ReadUInt32(this.PacketData, offset);
        }
    }

    /// <summary>
    /// Payload: command, counter.
    /// </summary>
    internal class HostCommandPacketCommandBegin : HostCommandPacket
    {
        public HostCommandPacketCommandBegin(byte[] data)
            : base(data)
        {
        }

        public MacCommand Command
        {
            get { return (MacCommand)this.PayloadWord(0); }
        }
    }

    /// <summary>
    /// Payload: counter, status.
    /// </summary>
    internal class HostCommandPacketCommandEnd : HostCommandPacket
    {
        public HostCommandPacketCommandEnd(byte[] data)
            : base(data)
        {
        }

        public MacErrorCode Status
        {
            // Status is the second payload word, after the counter, at bytes 12–15.
            get { return (MacErrorCode)this.PayloadWord(1); }
        }
    }

    /// <summary>
    /// Payload: OEM address, data.
    /// </summary>
    internal class HostCommandPacketOemConfigurationRead : HostCommandPacket
    {
        public HostCommandPacketOemConfigurationRead(byte[] data)
            : base(data)
        {
        }

        public uint Address
        {
            get { return this.PayloadWord(0); }
        }

        public uint Data
        {
            get { return this.PayloadWord(1); }
        }

        public HostCommandPacketOemConfigurationRead ForAddress(uint address)
        {
            // Returns this packet, so the check can be chained after As.
            if (this.Address != address)
            {
                throw new IOException(string.Format("Expected OEM address {0:X} but received {1:X}", address, this.Address));
            }

            return this;
        }
    }

    internal static class HostCommandPacketFactory
    {
        public static HostCommandPacket FromPacketData(byte[] data)
        {
            // ReadUInt16 indexes bytes 2 and 3 directly, so data shorter than 4 bytes throws
            // IndexOutOfRangeException before any packet object is built.
            switch ((HostCommandPacketType)HostToMac.ReadUInt16(data, 2))
            {
                case HostCommandPacketType.CommandBegin:
                    return new HostCommandPacketCommandBegin(data);
                case HostCommandPacketType.CommandEnd:
                    return new HostCommandPacketCommandEnd(data);
                case HostCommandPacketType.OemConfigurationRead:
                    return new HostCommandPacketOemConfigurationRead(data);
                default:
                    // Unlisted types are still wrapped, so the caller's As<T> can report the
                    // received type in its message.
                    return new HostCommandPacket(data);
            }
        }
    }
}

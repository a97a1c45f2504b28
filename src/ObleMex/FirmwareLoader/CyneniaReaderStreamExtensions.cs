/*
 * Sends Cynenia packets over an IStream and reads back one framed, checksummed reply. Execute
 * writes the whole packet, then blocks on ReadCyneniaDataPacket, whose reads all go through
 * ReadOrFail. The timeout overload changes the stream's shared ReadTimeout only for the length of
 * that exchange.
 */
using System;
using System.IO;
using ObleMex.IO;
using ObleMex.IO.Packet;

namespace ObleMex.FirmwareLoader
{
    /// <summary>
    /// Framing for Cynenia data packets, as read and written over an IStream.
    /// </summary>
    internal static class CyneniaReaderStreamExtensions
    {
        public static CyneniaDataPacket Execute(
            this IStream reader,
            CyneniaDataPacket command)
        {
            reader.Write(command.ToArray(), 0, command.Length);

            return reader.ReadCyneniaDataPacket();
        }

        public static CyneniaDataPacket Execute(
            this IStream reader,
            CyneniaDataPacket command,
            int timeout)
        {
            // The caller's timeout is saved first so the finally block can restore it even when
            // the read throws.
            int originalTimeout = reader.ReadTimeout;
            try
            {
                if (timeout != reader.ReadTimeout)
                {
                    reader.ReadTimeout = timeout;
                }

                return reader.Execute(command);
            }
            finally
            {
                if (originalTimeout != reader.ReadTimeout)
                {
                    reader.ReadTimeout = originalTimeout;
                }
            }
        }

        public static CyneniaDataPacket ReadCyneniaDataPacket(
            this IStream reader)
        {
            byte[] responseBuffer = new byte[7];

            reader.ReadOrFail(responseBuffer, 0, 1);
            if (responseBuffer[0] != 0x02)
            {
                throw new IOException(
                    "Failed to reader start of packet. Expected 2 read " +
                    responseBuffer[0].ToString());
            }

            // The second byte must be zero, and anything else is rejected before the length is
            // read.
            reader.ReadOrFail(responseBuffer, 1, 1);
            if (responseBuffer[1] != 0)
            {
                throw new IOException(
                    "Failed to CYNENIA RFU. Expected 0 read " +
                    responseBuffer[1].ToString());
            }

            reader.ReadOrFail(responseBuffer, 2, 5);
            // Bytes 5 and 6 give the payload length, low byte first, so 0x10, 0x01 gives 16 + 256
            // = 272.
            int len = responseBuffer[5] + (responseBuffer[6] << 8);
            if (len > 2048)
            {
                throw new IOException("Invalid length");
            }

            // The full frame is the 7 header bytes, then the payload, then a 2-byte checksum. A
            // payload of 4 therefore makes a 13-byte packet, and 6 more bytes are read after the
            // header.
            byte[] packet = new byte[len + 9];
            Buffer.BlockCopy(
                responseBuffer,
                0,
                packet,
                0,
                responseBuffer.Length);
            reader.ReadOrFail(packet, 7, packet.Length - 7);

            // The checksum is the plain sum of every byte except the last two, stored low byte
            // then high byte; a sum of 6 would be sent as 0x06, 0x00.
            int checksum = 0;
            for (int i = 0; i < packet.Length - 2; i++)
            {
                checksum += packet[i];
            }

            if (packet[packet.Length - 2] != checksum % 0x100)
            {
                throw new IOException("Invalid checksum low");
            }

            if (packet[packet.Length - 1] != (checksum >> 8) % 0x100)
            {
                throw new IOException("Invalid checksum high");
            }

            return new CyneniaDataPacket(packet);
        }
    }
}

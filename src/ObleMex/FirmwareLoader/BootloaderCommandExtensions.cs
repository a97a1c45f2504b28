/*
 * Wraps three bootloader exchanges over an IStream using CyneniaDataPacket: an echo that confirms
 * the bootloader answers, a memory erase, and a single block write. Each one sends a packet for
 * destination 0x01 through Execute and checks the reply's Options byte. IO errors and failed
 * checks are reported as DownloaderException.
 */
using System;
using System.Globalization;

using ObleMex.IO;
using ObleMex.IO.Packet;

namespace ObleMex.FirmwareLoader
{
    internal static class BootloaderCommandExtensions
    {
        public static void ConfirmInBootloader(this IStream reader)
        {
            try
            {
                CyneniaDataPacket echoResponse = reader.Execute(new CyneniaDataPacket(0x01, 0x01));
                // The echo reply must carry Options 0 and exactly three parameter bytes. Anything
                // else counts as not being in the bootloader.
                if (echoResponse.Options != 0x00 || echoResponse.ParametersLength != 3)
                {
                    throw new DownloaderException("Failed to enter bootloader: unexpected response");
                }
            }
            catch (System.IO.IOException e)
            {
                // ACK is lost in bootloader
                reader.Write(new byte[7], 0, 7);
                throw new DownloaderException("Failed to enter bootloader", e);
            }
            catch (TimeoutException e)
            {
                // A timeout means nothing answered at all, and it is reported with its own
                // message.
                throw new DownloaderException("Failed to enter bootloader. No response", e);
            }
        }

        public static void EraseMemory(this IStream reader)
        {
            try
            {
                // Erase passes 4000 as its timeout, unlike the echo and the block write, which
                // call Execute without one.
                CyneniaDataPacket response = reader.Execute(new CyneniaDataPacket(0x01, 0xF4, 0x00, new byte[] { 0x5E, 0xC3 }), 4000);
                if (response.Options != 0)
                {
                    // The first parameter byte of the reply goes into the message as two hex
                    // digits.
                    throw new DownloaderException(string.Format(CultureInfo.InvariantCulture, "Error erasing memory {0:X2}", response.GetParameters()[0]));
                }
            }
            catch (System.IO.IOException e)
            {
                throw new DownloaderException("Command error erasing memory", e);
            }
        }

        public static void WriteBlock(this IStream reader, byte[] block)
        {
            try
            {
                CyneniaDataPacket response = reader.Execute(new CyneniaDataPacket(0x01, 0xF2, 0x00, block));
                if (response.Options != 0)
                {
                    throw new DownloaderException(string.Format(CultureInfo.InvariantCulture, "Error writing block {0:X2}", response.GetParameters()[0]));
                }
            }
            catch (System.IO.IOException e)
            {
                throw new DownloaderException("Command error writing block", e);
            }
        }
    }
}

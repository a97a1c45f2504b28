/*
 * Wraps a two-method byte transport with helpers: one reads into a caller's buffer by passing
 * transport.Read to StreamExtensions.ReadOrFail, one allocates and fills a new array of count
 * bytes, and one writes a whole array.
 */
using ObleMex.IO;

namespace ObleMex.Rfid.RatelRadio
{
    /// <summary>
    /// A minimal byte transport for the radio protocol.
    /// </summary>
    public interface IRadioTransport
    {
        int Read(byte[] buffer, int offset, int count);
        void Write(byte[] buffer, int offset, int count);
    }

    internal static class RadioTransportExtensions
    {
        public static void ReadOrFail(this IRadioTransport transport, byte[] buffer, int offset, int count)
        {
            StreamExtensions.ReadOrFail(transport.Read, buffer, offset, count);
        }

        public static byte[] ReadOrFail(this IRadioTransport transport, int count)
        {
            byte[] buffer = new byte[count];
            transport.ReadOrFail(buffer, 0, count);
            return buffer;
        }

        /// <summary>
        /// Sends every byte of data, from offset 0 through data.Length.
        /// </summary>
        public static void Write(this IRadioTransport transport, byte[] data)
        {
            transport.Write(data, 0, data.Length);
        }
    }
}

/*
 * Presents a radio context over a raw transport by wrapping it in one RadioConnection, which the
 * lazily created command and MAC/OEM objects share. The serial number is read once with a host
 * command and then cached. Connecting and disconnecting are not supported.
 */
using System;
using System.Text;
using ObleMex.Rfid.RatelRadio;

namespace ObleMex.FirmwareLoader
{
    internal class RadioContextAdapter : IRadioContext
    {
        private IRadioTransport radioTransport;
        private string serialNumber;

        private IRadioConnection radioConnection;
        private IRadioMacAndOem macAndOem;
        private IRadioCommands commands;

        public RadioContextAdapter(IRadioTransport radioTransport)
        {
            if (radioTransport == null)
            {
                throw new ArgumentNullException("radioTransport");
            }

            this.radioTransport = radioTransport;
            this.radioConnection = new RadioConnection(this.radioTransport);
        }

        public IRadioCommands Commands
        {
            get
            {
                if (this.commands == null)
                {
                    this.commands = new RadioCommands(this.radioConnection);
                }

                return this.commands;
            }
        }

        public IRadioMacAndOem MacAndOem
        {
            get
            {
                if (this.macAndOem == null)
                {
                    this.macAndOem = new RadioMacAndOemStream(
                        this.radioConnection);
                }

                return this.macAndOem;
            }
        }

        public string SerialNumber
        {
            get
            {
                // An empty result is not cached, so the serial number is read again on the next
                // access.
                if (string.IsNullOrEmpty(this.serialNumber))
                {
                    this.serialNumber = this.GetSerialNumber();
                }

                return this.serialNumber;
            }
        }

        public void Connect()
        {
            // Both lifecycle calls throw, so callers must treat the transport as already open.
            throw new NotSupportedException();
        }

        public void Disconnect()
        {
            throw new NotSupportedException();
        }

        private string GetSerialNumber()
        {
            byte[] buffer = new byte[256];
            this.radioTransport.Write(
                HostCommandRequest.GetSerialNumber().ToArray());
            // The first two bytes are a length that counts themselves, followed by a type byte
            // that must be 3.
            this.radioTransport.ReadOrFail(buffer, 0, 2);
            if (buffer[1] != 3)
            {
                throw new System.IO.IOException(
                    "Failed to read expected byte. 3 expected");
            }

            if (buffer[0] < 3)
            {
                throw new System.IO.IOException("unexpected serial number length");
            }

            // The rest is read and decoded as UTF-16 little-endian, so a length byte of 10 leaves
            // 8 bytes, which is four characters. The 256-byte buffer holds any length a single
            // byte can give.
            this.radioTransport.ReadOrFail(buffer, 2, buffer[0] - 2);

            return Encoding.Unicode.GetString(buffer, 2, buffer[0] - 2);
        }
    }
}

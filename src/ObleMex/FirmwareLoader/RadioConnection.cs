/*
 * Talks to the radio through an IRadioTransport using register requests and command packets. A
 * register read sends a request and waits for an 8-byte reply, while a register write only sends.
 * ReceiveCommandPacket reads one variable-length packet and hands it to HostCommandPacketFactory.
 */
using System;

using ObleMex.Rfid.RatelRadio;

namespace ObleMex.FirmwareLoader
{
    internal class RadioConnection : IRadioConnection
    {
        private IRadioTransport radioTransport;

        public RadioConnection(IRadioTransport radioTransport)
        {
            if (radioTransport == null)
            {
                throw new ArgumentNullException("radioTransport");
            }

            this.radioTransport = radioTransport;
        }

        public uint ReadRegister(ushort address)
        {
            var request = HostRegisterRequest.Read(address);
            this.radioTransport.Write(request.ToArray());

            var commandResponse = new HostRegisterResponse(this.radioTransport.ReadOrFail(8));
            return OemConvert.ToUInt32Value(commandResponse.GetData());
        }

        public void WriteRegister(ushort address, uint value)
        {
            var request = HostRegisterRequest.Write(address, value);
            // No reply is read after a write. Any packets the write triggers are collected
            // afterwards with ReceiveCommandPacket.
            this.radioTransport.Write(request.ToArray());
        }

        public HostCommandPacket ReceiveCommandPacket()
        {
            byte[] header = this.radioTransport.ReadOrFail(8);

            byte[] buffer;
            // The 16-bit field at offset 4 counts 32-bit words that follow the 8-byte header. A
            // value of 3 means 12 more bytes and a 20-byte packet.
            int length = HostToMac.ReadUInt16(header, 4);
            if (length > 0)
            {
                // extend payload with data carried in the packet
                buffer = new byte[(length * 4) + 8];
                // The header is copied to the front so the factory sees the whole packet in one
                // array.
                Buffer.BlockCopy(header, 0, buffer, 0, header.Length);
                this.radioTransport.ReadOrFail(buffer, 8, buffer.Length - 8);
            }
            else
            {
                buffer = header;
            }

            return HostCommandPacketFactory.FromPacketData(buffer);
        }
    }
}

/*
 * Exposes MAC register and OEM configuration access on top of an IRadioConnection, with register
 * calls passing straight through. Each OEM word is read or written by register writes that start a
 * MAC command. That command's begin packet, any data packet and its end packet are then read in
 * order. The multi-word OEM methods repeat the single-word exchange once per address.
 */
using System;

using ObleMex.Rfid.RatelRadio;

namespace ObleMex.FirmwareLoader
{
    internal class RadioMacAndOemStream : IRadioMacAndOem
    {
        private IRadioConnection radioConnection;

        public RadioMacAndOemStream(IRadioConnection radioConnection)
        {
            if (radioConnection == null)
            {
                throw new ArgumentNullException("radioConnection");
            }

            this.radioConnection = radioConnection;
        }

        public uint MacReadRegister(ushort address)
        {
            return this.radioConnection.ReadRegister(address);
        }

        public void MacWriteRegister(ushort address, uint value)
        {
            this.radioConnection.WriteRegister(address, value);
        }

        public int[] MacReadOemData(int address, int count)
        {
            // Zero or a negative count throws before any traffic is sent.
            if (count < 1)
            {
                throw new ArgumentOutOfRangeException("count");
            }

            int[] data = new int[count];
            for (int i = 0; i < count; i++)
            {
                // Addresses run upward from the start, so address 10 with count 3 reads 10, 11 and
                // 12, each with a full command exchange.
                data[i] = (int)this.MacReadOemRegister((uint)(address + i));
            }

            return data;
        }

        public void MacWriteOemData(int address, int[] data)
        {
            // An empty array sends nothing, and each word is a separate write command.
            for (int i = 0; i < data.Length; i++)
            {
                this.MacWriteOemRegister((uint)(address + i), (uint)data[i]);
            }
        }

        public void ClearMacError()
        {
            this.radioConnection.WriteRegister(MacRegister.HostCommand, (uint)MacCommand.CMD_CLRERR);
            // Both packets have to be read in this order. Left unread, they would stay in the
            // transport and be taken as the reply to the next command.
            this.radioConnection.ReceiveCommandPacket().AsCommandBeginFor(MacCommand.CMD_CLRERR);

            this.radioConnection.ReceiveCommandPacket().AsCommandEndSuccess();
        }

        public uint MacReadOemRegister(uint address)
        {
            uint result = 0;

            this.radioConnection.WriteRegister(MacRegister.HostOemAddress, address);

            // read it back to determine endianess
            this.radioConnection.ReadRegister(MacRegister.HostOemAddress);

            // Writing CMD_RDOEM to the command register starts the read.
            this.radioConnection.WriteRegister(MacRegister.HostCommand, (uint)MacCommand.CMD_RDOEM);

            this.radioConnection.ReceiveCommandPacket().AsCommandBeginFor(MacCommand.CMD_RDOEM);
            var response = this.radioConnection.ReceiveCommandPacket();
            // The data packet is optional. Without it the result stays 0, and the packet just read
            // must be the end-of-command packet.
            if (response.PacketType == HostCommandPacketType.OemConfigurationRead)
            {
                var oemRead = response.As<HostCommandPacketOemConfigurationRead>();
                // The word is taken through ForAddress for the requested address. The next packet
                // is then read, so the end check below sees the end packet.
                result = oemRead.ForAddress(address).Data;

                response = this.radioConnection.ReceiveCommandPacket();
            }

            response.AsCommandEndSuccess();

            return result;
        }

        public void MacWriteOemRegister(uint address, uint data)
        {
            this.radioConnection.WriteRegister(MacRegister.HostOemAddress, address);
            // The address and data must both be set before the write command is issued.
            this.radioConnection.WriteRegister(MacRegister.HostOemData, data);

            this.radioConnection.WriteRegister(MacRegister.HostCommand, (uint)MacCommand.CMD_WROEM);

            this.radioConnection.ReceiveCommandPacket().AsCommandBeginFor(MacCommand.CMD_WROEM);
            this.radioConnection.ReceiveCommandPacket().AsCommandEndSuccess();
        }
    }
}

/*
 * Low-level register and host-packet access, plus a command set that only clears MAC errors.
 */
namespace ObleMex.Rfid.RatelRadio
{
    internal interface IRadioConnection
    {
        uint ReadRegister(ushort address);
        void WriteRegister(ushort address, uint value);
        HostCommandPacket ReceiveCommandPacket();
    }

    internal interface IRadioCommands
    {
        void ClearMacError();
    }
}
